using Nito.AsyncEx;
using TelvoFen.Shared.Services.Sync.Model;
using System.Threading;
using System.Threading.Tasks;

namespace TelvoFen.Shared.Services.Sync
{
    public interface ISync
    {
        void Trigger<T>(DataModel<T> model, T result);
        /// <summary>
        /// Start queue
        /// </summary>
        /// <param name="model"></param>
        /// <param name="back">Cancells the previous existing request</param>
        Task<DataResult<T>> Get<T>(DataModel<T> model, bool back = false);

        void CancelQueue(string queueName);
        void AddToQueue(CancellationTokenSource tokenSource, string queueName);
    }
}

/*
 * Fetches the transfer settings for the current business through the sync service, as a single GET
 * with SourceType.LOCAL_THEN_NET, and returns only the Result of the sync response.
 */
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.BankAccount;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class TransferSettingsFeed : ITransferSettingsFeed
    {
        private ISync _dataSync { get; }
        private IBusinessSettings _businessSettings { get; }

        public TransferSettingsFeed(ISync dataSync, IBusinessSettings businessSettings)
        {
            _dataSync = dataSync;
            _businessSettings = businessSettings;
        }
        /// <summary>
        /// The URI depends only on the business id; the language is not sent.
        /// </summary>
        public async Task<TransferTypeSettings> GetTransferSettings()
        {
            return (await _dataSync.Get(new DataModel<TransferTypeSettings>()
            {
                Uri = $"api/TransferSettings/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.LOCAL_THEN_NET,
            })).Result;
        }
    }
}

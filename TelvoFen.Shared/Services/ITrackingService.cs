/*
 * Tracking contract: an async start for a group name, a Stop call, and a Listener event carrying
 * ListenerModel values.
 */
using Nito.AsyncEx;
using TelvoFen.Shared.Models.Tracking;
using System;
using System.Threading.Tasks;

namespace TelvoFen.Shared.Services
{
    public interface ITrackingService
    {
        event EventHandler<ListenerModel> Listener;
        Task InitTracking(string groupName);
        void Stop();
    }
}

/*
 * Base class that subscribes to IServerConnection status changes in its constructor and
 * unsubscribes in Dispose. On each change, StatusChanged stops a connected hub when the status is
 * OFFLINE, or marks the connection ONLINE for any other status. It ignores errors from that step
 * and then hands the status to the abstract OnStatusChanged.
 */
using Microsoft.JSInterop;
using TelvoFen.Shared.Enums;
using TelvoFen.Utils.Device.SignalR;

namespace TelvoFen.Device.Utils
{
    public abstract class MonitorNetwork : IDisposable
    {
        protected IJSRuntime JsRuntime { get; set; }
        protected IServerConnection ServerConnection { get; set; }
        private MonitorNetworkEnums.StatusTypes CurrentStatus { get; set; }

        public MonitorNetwork(IJSRuntime jsRuntime, IServerConnection serverConnection)
        {
            JsRuntime = jsRuntime;
            ServerConnection = serverConnection;
            ServerConnection.OnStatusChanged += ServerConnection_OnStatusChanged;
        }


        /// <summary>
        /// async void is needed to match the event handler signature.
        /// </summary>
        private async void ServerConnection_OnStatusChanged(object sender, MonitorNetworkEnums.StatusTypes status)
        {
            await StatusChanged(status);
        }

        private async Task StatusChanged(MonitorNetworkEnums.StatusTypes status)
        {
            CurrentStatus = status;
            try
            {
                // A null HubConnection throws here despite the null-forgiving operator; the catch
                // absorbs it, so subclasses are still notified.
                if (CurrentStatus is MonitorNetworkEnums.StatusTypes.OFFLINE && ServerConnection.HubConnection!.State is Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                    await ServerConnection.HubConnection.StopAsync();
                else if (CurrentStatus != MonitorNetworkEnums.StatusTypes.OFFLINE) ServerConnection.CurrentStatus = MonitorNetworkEnums.StatusTypes.ONLINE;
            }
            catch (Exception) { }

            // Runs after the hub work, even when that work failed.
            OnStatusChanged(status);
        }

        public void Dispose()
        {
            ServerConnection.OnStatusChanged -= ServerConnection_OnStatusChanged;
        }

        protected abstract void OnStatusChanged(MonitorNetworkEnums.StatusTypes statusType);
    }
}

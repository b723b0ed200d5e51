/*
 * Declares the contract for a holder of a SignalR HubConnection. It exposes the connection's
 * status with a change event, an instance id, hub start-up, and synchronous and asynchronous
 * initial-status checks.
 */
using static TelvoFen.Shared.Enums.MonitorNetworkEnums;
using Microsoft.AspNetCore.SignalR.Client;

namespace TelvoFen.Utils.Device.SignalR
{
    public interface IServerConnection
    {
        HubConnection? HubConnection { get; set; }
        StatusTypes CurrentStatus { get; set; }
        string InstanceId { get; set; }
        event EventHandler<StatusTypes>? OnStatusChanged;
        bool InitialStatus();
        Task InitHub();
        Task<bool> InitialStatusAsync();

    }

}

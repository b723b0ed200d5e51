/*
 * Tracks whether the app is online, building on MonitorNetwork, which relays status changes from
 * IServerConnection. Init asks the connection for its starting state, records it on both objects
 * and, when offline, starts the hub and then stops it. Later changes arrive through
 * OnStatusChanged, which keeps the previous and current status and raises OnNetworkStatusChanged
 * only on a real change.
 */
using Microsoft.JSInterop;
using TelvoFen.Device.Utils;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using TelvoFen.Utils.Device.SignalR;

namespace TelvoFen.Utils.Device.Util;

public class MonitorStatusNetwork: MonitorNetwork, IMonitorStatusNetwork
{
    public EventHandler<MonitorNetworkEnums.StatusTypes> OnNetworkStatusChanged { get; set; }

    public bool Online { get; set; }
    public MonitorNetworkEnums.StatusTypes CurrentStatus { get;  set; }
    public MonitorNetworkEnums.StatusTypes PrevStatus { get; set; }
    
    public string InstanceId { get; set; }
    private readonly IServerConnection _serverConnection;

    public MonitorStatusNetwork(IJSRuntime jsRuntime, IServerConnection serverConnection):base(jsRuntime, serverConnection)
    {
        // Assumed online until Init reports the real state.
        Online = true;
        _serverConnection = serverConnection;
    }

    public async Task Init()
    {
        Online = await _serverConnection.InitialStatusAsync();
        InstanceId = Guid.NewGuid().ToString();
        CurrentStatus = Online ? MonitorNetworkEnums.StatusTypes.ONLINE : MonitorNetworkEnums.StatusTypes.OFFLINE;
        _serverConnection.CurrentStatus = CurrentStatus;

        // The stop runs as a continuation after InitHub completes.
        if (!Online) _serverConnection.InitHub().RunAsync(() =>
            _serverConnection.HubConnection?.StopAsync().RunAsync());
    }

    protected override void OnStatusChanged(MonitorNetworkEnums.StatusTypes statusType)
    {
        PrevStatus = CurrentStatus;
        CurrentStatus = statusType;
        Online = statusType == MonitorNetworkEnums.StatusTypes.ONLINE;
        // Repeating the same status does not raise the event; ONLINE followed by ONLINE stays
        // silent.
        if (PrevStatus != CurrentStatus) OnNetworkStatusChanged?.Invoke(this, statusType);
        
    }
}

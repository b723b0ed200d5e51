/*
 * Joins a SignalR tracking hub for a group and turns each "trackingMessage" payload into a
 * ListenerModel raised through Listener. InitTracking builds the connection with user and business
 * ids as headers, registers the handlers, starts it, then calls ListenTracking for the group.
 * CloseConnection is reached from Stop, Dispose or the hub's Closed event. It asks the hub to drop
 * the connection from the group, then stops and disposes it, swallowing every error.
 */
using System.Text.Json;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using TelvoFen.Shared.Contanst;
using TelvoFen.Shared.Models.Tracking;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Device.Utils;

public class TrackingService : ITrackingService, IDisposable
{
    private readonly IInfoUser _infoUser;
    private readonly IBusinessSettings _businessSettings;
    private readonly IRuntimeApp _runtimeApp;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// Null until InitTracking runs.
    /// </summary>
    private HubConnection _hubConnection;

    public event EventHandler<ListenerModel> Listener;

    private HubConnection Connection { get; set; }
    public string GroupName { get; set; }

    public TrackingService(IRuntimeApp runtimeApp, IInfoUser infoUser, IBusinessSettings businessSettings, IConfiguration configuration)
    {
        _configuration = configuration;
        _infoUser = infoUser;
        _businessSettings = businessSettings;
        _runtimeApp = runtimeApp;
    }

    public async Task InitTracking(string groupName)
    {
        GroupName = groupName;
        
        // The hub URL comes from the "TrackingHub" configuration key, with a fixed fallback when
        // the key is absent.
        _hubConnection = new HubConnectionBuilder()
            .WithUrl(_configuration["TrackingHub"] ?? "https://messaging-center.example/trackingConnection", options =>
            {
                options.Headers.Add("UserId", _infoUser.Id);
                options.Headers.Add("BusinessId", _businessSettings.BusinessId);
            }).Build();

        // Handlers are registered before StartAsync so messages that arrive right after connecting
        // are handled.
        _hubConnection.On<string>("trackingMessage", TrackingMessage);

        _hubConnection.Closed += ConnectionClosed;

        await _hubConnection.StartAsync();
        
        // The anonymous object is serialized as the single hub argument.
        await _hubConnection.InvokeAsync("ListenTracking", new { GroupName = groupName, UserId = _infoUser.Id , BusinessId = _businessSettings.BusinessId });
    }

    private async Task ConnectionClosed(Exception arg)
    {
        // Not awaited; on an already closed connection, the group removal fails and is caught
        // inside CloseConnection.
        CloseConnection();
    }

    private void TrackingMessage(string data)
    {
        // A payload of "null" deserializes to null, which is passed to listeners unchanged.
        var message = JsonSerializer.Deserialize<ListenerModel>(data, SerializerOption.Default);

        Listener?.Invoke(this, message);
    }

    public async Task CloseConnection()
    {
        try
        {
            try
            {
                // Inner try lets stop and dispose still run if removal from the group fails.
                if (!string.IsNullOrEmpty(GroupName)) await _hubConnection.InvokeAsync("RemoveConnectionId", GroupName);
            }
            catch (Exception)
            {
            }
            if (_hubConnection != null) await _hubConnection.StopAsync();
            if (_hubConnection != null) await _hubConnection.DisposeAsync();
        }
        catch (Exception)
        {
        }
    }

    public void Dispose()
    {
        // Fire-and-forget: Dispose returns before the connection has finished closing.
        CloseConnection();
    }

    public void Stop()
    {
        CloseConnection();
    }
}

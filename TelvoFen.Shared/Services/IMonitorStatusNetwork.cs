using TelvoFen.Shared.Enums;

namespace TelvoFen.Shared.Services;

/// <summary>
///   Status monitor service to determine online status
/// </summary>
public interface IMonitorStatusNetwork
{
    /// <summary>
    ///   Sets or Gets the connection status
    /// </summary>
    bool Online { get; set; }

    /// <summary>
    /// Event that notifies when the network connection changes
    /// </summary>
    public EventHandler<MonitorNetworkEnums.StatusTypes> OnNetworkStatusChanged { get; set; }

    /// <summary>
    /// Init the network monitor
    /// </summary>
    /// <returns></returns>
    Task Init();
}

using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Services;

/// <summary>
/// Interface Iapplication
/// </summary>
public interface IApplication
{
    /// <summary>
    /// Event when you need to show a modal with parameters
    /// </summary>
    event EventHandler<CustomModalModel> OnShowModal;

    /// <summary>
    /// Send all logs to DB
    /// </summary>
    Task PushVisitLogs();

    /// <summary>
    /// Syncs this instance.
    /// </summary>
    void Sync();
}

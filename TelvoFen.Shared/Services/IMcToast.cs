using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Services;

public interface IMcToast
{
    /// <summary>
    /// Gets the java script runtime.
    /// </summary>
    public Microsoft.JSInterop.IJSRuntime JSRuntime { get; }

    /// <summary>
    /// Hides the toast.
    /// </summary>
    /// <returns></returns>
    Task Hide();

    /// <summary>
    /// Show the toast
    /// </summary>
    /// <param name="message">message to show</param>
    /// <param name="icon">fa-icon e.g. fa-check</param>
    /// <param name="options">Additional options to customize toast appereance and behavior</param>
    /// <returns></returns>
    Task Show(string message, string icon, McToastOptions options = null);
}

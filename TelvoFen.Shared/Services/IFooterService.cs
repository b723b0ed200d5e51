using TelvoFen.Components.Models.Component;

namespace TelvoFen.Shared.Services;

/// <summary>
/// Get all values from the footer component
/// </summary>
public interface IFooterService
{
    /// <summary>
    /// Starts the services.
    /// </summary>
    /// <param name="component">The component.</param>
    void StartService(PropertyComponentModel component);
}

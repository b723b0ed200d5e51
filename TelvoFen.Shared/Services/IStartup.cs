using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;
using Microsoft.AspNetCore.Components;

namespace TelvoFen.Shared.Services;

/// <summary>
/// Interface Istartup
/// </summary>
public interface IStartup
{
    bool IsPreviewTemplate { get; set; }

    /// <summary>
    /// Event when loading secondary resources is required
    /// </summary>
    event EventHandler OnReadySecondaryResourcesRequired;

    /// <summary>
    /// Event when the required services are ready
    /// </summary>
    event EventHandler OnReadyRequiredService;

    /// <summary>
    /// Event when loading theme color is required
    /// </summary>
    event EventHandler OnReadyRequiredThemeColor;

    public bool IsLoaded { get; set; }

    public bool IsPreRender { get; set; }

    /// <summary>
    ///   Inits the other services.
    /// </summary>
    void InitOtherServices();

    /// <summary>
    /// Loads the secondary resources.
    /// </summary>
    void LoadSecondaryResources();

    /// <summary>
    /// Readies the theme color.
    /// </summary>
    void ReadyThemeColor();

    /// <summary>
    /// Async flow to load everything
    /// </summary>
    Task LoadedCompleted();

    /// <summary>
    ///   Loads the initialize data.
    /// </summary>
    Task LoadInitializeData(string businessId = null);

    /// <summary>
    /// Starts the required service.
    /// </summary>
    Task StartRequiredService();

    /// <summary>
    /// Preloaders the data.
    /// </summary>
    /// <param name="persistentComponentState">State of the persistent component.</param>
    Task PreloaderData(PersistentComponentState persistentComponentState);

    /// <summary>
    /// Sets the persistance business.
    /// </summary>
    /// <param name="business">The business.</param>
    void SetPersistanceBusiness(BusinessSettings business);

    /// <summary>
    /// Sets the persistance pages.
    /// </summary>
    /// <param name="pages">The pages.</param>
    void SetPersistancePages(List<TemplatesModel> pages);

    /// <summary>
    /// Clears the resource language.
    /// </summary>
    void ClearResourceLanguage();
}

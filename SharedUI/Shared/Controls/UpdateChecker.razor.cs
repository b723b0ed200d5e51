/*
 * Offers the user a newer app version when the server reports one. On initialization the component
 * registers itself with JavaScript, so script can call OnUpdateAvailable later, and then runs the
 * same check once itself. The check compares the server's version number with the one kept in
 * local storage. When the server's number is higher, it shows the modal and remembers that version
 * and the server's mode string. The modal's button runs UpdateVersion, which stores the version,
 * calls the script functions, waits, and forces a full reload.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Shared.Controls;

public class UpdateChecker : ComponentBase, IDisposable
{
    #region Injects
    [Inject]
    private IMonitorStatusNetwork _monitorStatusNetwork { get; set; }
    [Inject]
    private NavigationManager _navigationManager { get; set; }
    [Inject]
    private IJSRuntime _jsRuntime { get; set; }
    [Inject]
    private ILocalStorageService _localStorage { get; set; }
    [Inject]
    private ISync _sync { get; set; }
    [CascadingParameter]
    public DialogService DialogService { get; set; }
    #endregion

    #region Properties
    private Modal ModalUpdate { get; set; }
    private string UpdateMode { get; set; }
    private bool DisabledButton { get; set; }
    private int VersionCode { get; set; }
    private DotNetObjectReference<UpdateChecker> _objRef;
    #endregion

    #region Render
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Modal>(0);
        builder.AddComponentParameter(1, "PreventClose", true);
        builder.AddComponentParameter(2, "ModalSize", Modal.ModalSizes.Small);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(4, "div");
            content.AddAttribute(5, "class", "mc-card p-4 text-center gap-3");
            content.AddMarkupContent(6, "<h3>Actualización</h3>\r\n        ");
            content.AddMarkupContent(7, "<label>Hay una nueva versión disponible</label>\r\n        ");
            content.OpenElement(8, "button");
            content.AddAttribute(9, "class", "mc-btn mc-btn-primary");
            content.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateVersion));
            content.AddContent(11, "Actualizar");
            content.CloseElement();
            content.CloseElement();
        }));
        builder.AddComponentReferenceCapture(12, value => ModalUpdate = (Modal)value);
        builder.CloseComponent();
    }
    #endregion

    #region Life Cycle
    protected override async Task OnInitializedAsync()
    {
        // Registration runs first, and its failures are swallowed, so the immediate check below
        // still runs when the script call fails.
        await RegisterForUpdateAvailableNotification();
        await OnUpdateAvailable();
    }
    #endregion

    #region Methods
    private async Task RegisterForUpdateAvailableNotification()
    {
        try
        {
            await _jsRuntime.InvokeAsync<object>(
                "registerForUpdateAvailableNotification", _objRef ??= DotNetObjectReference.Create(this), nameof(OnUpdateAvailable));
        }
        catch (Exception)
        {
        }
    }
               
    [JSInvokable(nameof(OnUpdateAvailable))]
    public async Task OnUpdateAvailable()
    {
        var (show, mode) = await CheckLatestVersion();
        // Resetting the mode on every check means a check that finds no update clears any earlier
        // mode, so UpdateVersion's switch would then match no case.
        UpdateMode = string.Empty;

        if (show)
        {
            // While the reference capture has not yet set ModalUpdate, the modal is not shown,
            // though UpdateMode is still set.
            ModalUpdate?.Show();
            UpdateMode = mode;
        }

        StateHasChanged();
    }

    /// <summary>
    /// Returns whether to prompt, plus the server's mode string. Being offline, a failed or
    /// unsuccessful request, or any exception all give false with an empty mode.
    /// </summary>
    private async Task<(bool, string)> CheckLatestVersion()
    {
        try
        {           
            if (!_monitorStatusNetwork.Online)
                return (false, string.Empty);

            var currentVersion = await _localStorage.GetItemAsync<int?>(key: "VersionApp", protectLocalStorage: false, compressData: false);

            var version = await _sync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = $"api/Manifest/Version",
                SourceType = SourceType.LocalAPI,
                RequestType = RequestTypes.Online
            });

            var methodResult = version.Result;

            if (methodResult?.Success != true)
                return (false, string.Empty);

            // A value that is not an integer leaves newVersion at 0.
            int.TryParse(methodResult.Value, out var newVersion);

            // On the first run nothing is stored yet, so the server's version becomes the baseline
            // without a prompt. For example, with nothing stored and a server value of 7, 7 is
            // stored; a later value of 8 exceeds 7 and prompts.
            if (!currentVersion.HasValue && newVersion >= 0)
            {
                await _localStorage.SetItem<int?>(key: "VersionApp", data: newVersion, protectLocalStorage: false, compressData: false);
                return (false, string.Empty);
            }

            // Here currentVersion has a value, so equal or lower server versions never prompt.
            if (newVersion <= currentVersion)
                return (false, string.Empty);

            // VersionCode is kept so that UpdateVersion stores exactly the version the user was
            // offered.
            VersionCode = newVersion;
            return (true, methodResult.Data);
        }
        catch (Exception)
        {
            return (false, string.Empty);
        }
    }

    private async Task UpdateVersion()
    {
        DialogService.ShowLoading();
        ModalUpdate?.Close();

        // Storing the new version before reloading makes the next check find it equal, so the
        // dialog does not reappear.
        await _localStorage.SetItem<int?>(key: "VersionApp", data: VersionCode, protectLocalStorage: false, compressData: false);
        await _jsRuntime.InvokeVoidAsync("pwaStorage.skipWaiting");

        // Any mode other than the two listed clears nothing but still reloads.
        switch (UpdateMode)
        {
            case "UPDATE":
                await _jsRuntime.InvokeVoidAsync("pwaStorage.basicClear");
                break;
            case "UPDATE-ALL":
                await _jsRuntime.InvokeVoidAsync("pwaStorage.clearAll");
                break;
        }

        await Task.Delay(5000);
        // Passing true forces a full load of the current URI rather than in-app navigation.
        _navigationManager.NavigateTo(_navigationManager.Uri, true);
    }

    public void Dispose()
    {
        _objRef?.Dispose();
    }
    #endregion
}

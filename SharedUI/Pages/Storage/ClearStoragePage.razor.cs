/*
 * Renders nothing. After its first render it wipes browser storage through the pwaStorage.clearAll
 * JavaScript function, logs the user out through the account feed, and reloads the app at the
 * returnUrl query value. It goes to the root instead when that value is missing, blank, or not an
 * http or https address on the app's own host and port.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TelvoFen.Shared.Feed;
using System.Web;

namespace SharedUI.Pages.Storage;

[Route("/storage/clear")]
public class ClearStoragePage : ComponentBase
{
    #region Injections

    [Inject] NavigationManager _navigationManager { get; set; }
    [Inject] IAccountFeed _accountFeed { get; set; }
    [Inject] IJSRuntime _jsRuntime { get; set; }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }

    #endregion

    #region LifeCycle

    protected override async Task OnAfterRenderAsync(bool firstRender) {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender) {
            await ClearStorage();
        }
    }

    #endregion

    #region Actions

    private async Task ClearStorage() {

        await _jsRuntime.InvokeVoidAsync("pwaStorage.clearAll");

        var returnUrl = HttpUtility.ParseQueryString(
            query: new Uri(_navigationManager.Uri).Query
        )["returnUrl"];

        await _accountFeed.LogoutUser();

        // forceLoad reloads the app from the server, dropping in-memory state. replace swaps out
        // this page's history entry, so Back does not run the clearing again.
        _navigationManager.NavigateTo(
            uri: string.IsNullOrEmpty(returnUrl?.Trim()) ? "/" : GetLocalReturnUrl(returnUrl),
            forceLoad: true,
            replace: true
        );

    }

    private string GetLocalReturnUrl(string returnUrl) {
        var baseUri = new Uri(_navigationManager.BaseUri);

        if (Uri.TryCreate(baseUri, returnUrl.Trim(), out var target)
            && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
            && string.Equals(
                target.GetLeftPart(UriPartial.Authority),
                baseUri.GetLeftPart(UriPartial.Authority),
                StringComparison.OrdinalIgnoreCase)) {
            return target.AbsoluteUri;
        }

        return "/";
    }

    #endregion
}

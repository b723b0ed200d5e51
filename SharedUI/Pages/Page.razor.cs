/*
 * Loads a content page from the pages feed by the route's PageName and renders its components
 * through a PageBuilder. The first load happens in OnInitializedAsync. Once IsInitialized is set,
 * every later parameter set fetches again for the current name, and each fetch requests a
 * rerender. Nothing is drawn while no page model is held.
 */
using SharedUI.Shared.Builders;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;

namespace SharedUI.Pages;

[Route("/Page/{PageName}")]
public class Page : ComponentBase
{
    #region Parameters

    [Parameter] public string PageName { get; set; }

    #endregion

    #region Properties

    private PageModel _Page { get; set; }
    private PageBuilder PageBuilder { get; set; }
    public bool IsInitialized { get; set; }

    #endregion

    #region Injections

    [Inject]
    IPagesFeed _pagesFeed { get; set; }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_Page is null)
            return;

        builder.OpenComponent<PageBuilder>(0);
        builder.AddComponentParameter(1, "Components", _Page.Components);
        // Keying on the page Id makes Blazor discard and recreate the PageBuilder when a different
        // page arrives, instead of reusing it with new components.
        builder.SetKey(_Page.Id);
        builder.AddComponentReferenceCapture(2, value => PageBuilder = (PageBuilder)value);
        builder.CloseComponent();
    }

    #endregion

    #region Lifecycle

    protected override async Task OnInitializedAsync()
    {
        await GetPage();
        IsInitialized = true;
        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (!IsInitialized)
            return;

        await GetPage();
    }

    private async Task GetPage()
    {
        _Page = await _pagesFeed.GetPageByName(this.PageName);
        await InvokeAsync(StateHasChanged);
    }

    #endregion

}

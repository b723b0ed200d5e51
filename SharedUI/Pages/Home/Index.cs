/*
 * Renders the home page as a localized title header followed by a PageBuilder that gets the page
 * model's components from the pages feed. If the feed has no home page yet during initialization,
 * the component waits for the startup service's ready event, fetches the page again then, and
 * unsubscribes on disposal.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Models;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Builders;
using Microsoft.AspNetCore.Components.Rendering;

namespace SharedUI.Pages.Home;

[Route("/")]
public class Index : ComponentBase, IDisposable
{
    [Inject]
    private IStartup _startup { get; set; }    
    [Inject]
    private ILocalizationService _localizationService { get; set; }
    [Inject]
    private IPagesFeed _pagesFeed { get; set; }

    public PageModel Page { get; set; }
    
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TitleHeader>(0);
        __builder.AddComponentParameter(1, "Title", _localizationService.GetString("Home"));
        __builder.CloseComponent();
        if (this.Page != null)
        {
            __builder.OpenComponent<PageBuilder>(2);
            __builder.AddComponentParameter(3, "Components", this.Page.Components);
            __builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        Page = await _pagesFeed.GetHomePage();

        if (Page == null)
        {
            // The handler is attached only on this path. The removal in Dispose still does nothing
            // harmful when it was never added, since removing an unsubscribed delegate from a C#
            // event is a no-op.
            _startup.OnReadyRequiredService += StartupOnReadyPages;
        }
        else
        {
            await InvokeAsync(StateHasChanged);
        }

        await base.OnInitializedAsync();
    }

    async void StartupOnReadyPages(object sender, EventArgs e)
    {
        Page = await _pagesFeed.GetHomePage();

        // InvokeAsync routes the re-render through the renderer's dispatcher. If Page is still
        // null, only the title header renders.
        await InvokeAsync(StateHasChanged);
    }

    void IDisposable.Dispose()
    {
        _startup.OnReadyRequiredService -= StartupOnReadyPages;
    }
}

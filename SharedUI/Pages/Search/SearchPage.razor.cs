/*
 * Backs the search page. On first load it fetches the server time and the category list, starts
 * background loads of brands and deals, and runs a one-item probe search to set ThereAreResults.
 * Each parameter change clears the infinite scroller and reruns the probe, while the scroller
 * pulls 50-item pages through GetItems. The search analytics event is sent from a handler on the
 * startup service's secondary-resources event, subscribed on init and removed in Dispose.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Extensions;
using SharedUI.Analytics.Services;
using SharedUI.Shared.Controls;
using System.Web;

namespace SharedUI.Pages.Search;

[Route("/Search/{Keywords?}/{CategoryCode?}")]
public partial class SearchPage : IDisposable
{
    [Inject]
    ILocalizationService _localizationService { get; set; }
    [Inject]
    IStartup _startup { get; set; }
    [Inject]
    IAnalyticsService _analyticsService { get; set; }
    [Inject]
    IBusinessFeed _businessFeed { get; set; }
    [Inject]
    ISearchFeed _search { get; set; }
    [Inject]
    IPrevSearchViewModel _prevSearchViewModel { get; set; }
    [Inject]
    IBusinessSettings _businessSettings { get; set; }
    [Inject]
    ICatalogFeed _catalog { get; set; }

    [Parameter]
    public string Keywords { get; set; }
    [Parameter]
    public string CategoryCode { get; set; }

    InfiniteScrolling<ProductModel> InfiniteScrolling { get; set; }

    List<ProductModel> SearchResult { get; set; }

    bool ThereAreResults { get; set; } = false;

    List<CategoriesModel> AllCategories { get; set; }

    private List<ProductModel> ProductDeals { get; set; }
    private List<string> Brands { get; set; }
    private DateTime ServerTime { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The startup service holds this handler until Dispose removes it, so the two must stay
        // paired.
        _startup.OnReadySecondaryResourcesRequired += ReadySecondaryResourcesRequired;
    }

    private async void ReadySecondaryResourcesRequired(object sender, EventArgs e)
    {
        // Reads Keywords when the event fires, so it reports the search current at that moment.
        await _analyticsService.TrackSearchEvent(Keywords);
    }

    public void Dispose()
    {
        _startup.OnReadySecondaryResourcesRequired -= ReadySecondaryResourcesRequired;
    }

    protected override async Task OnInitializedAsync()
    {
        ServerTime = await _businessFeed.GetServerTime();
        await GetData();
        await AreThereItems();

        await base.OnInitializedAsync();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // Resets the scroller so new Keywords or CategoryCode start again from the first page; the
        // ?. skips this while no scroller is held.
        InfiniteScrolling?.Clear();
    }

    protected override async Task OnParametersSetAsync()
    {
        await AreThereItems();
    }

    private async Task AreThereItems()
    {
        // Page size 1 is enough because only whether any match exists is used.
        List<ProductModel> ItemsResult = await _search.FindProductsAsync(new FindProductsDTO()
        {
            Keywords = Keywords,
            Pagesize = 1,
            Pageindex = 1,
            Category = string.IsNullOrEmpty(CategoryCode?.Trim()) || CategoryCode?.Equals("ALL", StringComparison.InvariantCultureIgnoreCase) == true ? string.Empty : CategoryCode,
            Brands = new List<string>(),
            IncludeSubcategories = true
        });
        ThereAreResults = ItemsResult.Count > 0;
        StateHasChanged();
    }

    private async Task<List<ProductModel>> GetItems(InfiniteScrollingItemsProviderRequest request)
    {
        List<ProductModel> Items = await _search.FindProductsAsync(new FindProductsDTO()
        {
            Keywords = Keywords,
            Pagesize = 50,
            Pageindex = request.PageIndex + 1,
            Category = string.IsNullOrEmpty(CategoryCode?.Trim()) || CategoryCode?.Equals("ALL", StringComparison.InvariantCultureIgnoreCase) == true ? string.Empty : CategoryCode,
            Brands = new List<string>(),
            IncludeSubcategories = true
        });
        // Only the first page sets the flag, so an empty later page at the end of the results
        // doesn't hide results already shown.
        if (request.PageIndex < 1)
            ThereAreResults = Items.Count > 0;
        StateHasChanged();

        return Items;
    }

    public async Task GetData()
    {
        AllCategories = await _catalog.GetAllCategory();
        // Brands and deals are not awaited; their callbacks run after GetData returns and trigger
        // a re-render through InvokeAsync.
        _catalog.GetAllBrands().RunAsync((brands) =>
        {
            Brands = brands;
            InvokeAsync(StateHasChanged);
        });

        _catalog.GetProductDeals().RunAsync((productDeals) =>
        {
            InvokeAsync(() =>
            {
                ProductDeals = productDeals;
                StateHasChanged();
            });
        });
    }
}

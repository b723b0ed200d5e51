using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Utils.Device.SignalR;

namespace Store.Tests.App;

/// <summary>The catalog pages (all categories, a category's landing page, a category's products) over the stand-in's seed.</summary>
public class CatalogPagesTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

    public CatalogPagesTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task All_categories_lists_the_catalog_s_categories_linking_parents_to_their_subcategories_and_leaves_to_their_products()
    {
        var app = await RenderAppAsync("/Catalog/All/Catalog");

        app.WaitForAssertion(() =>
        {
            var links = app.FindAll("a.mc-list-item").ToDictionary(a => a.TextContent.Trim(), a => a.GetAttribute("href"));
            Assert.Equal(["Café", "Desayuno", "Despensa", "Accesorios"], links.Keys);
            Assert.Equal("/Catalog/All/Catalog/CAFE", links["Café"]);
            Assert.Equal("/Catalog/Category/Catalog/DESAYUNO/ALLBRANDS/0/0/0/1", links["Desayuno"]);
        }, Wait);
    }

    [Fact]
    public async Task A_category_s_landing_page_shows_its_subcategory_tiles_and_its_best_sellers()
    {
        var app = await RenderAppAsync("/Catalog/Categories/Catalog/CAFE");

        app.WaitForAssertion(() =>
        {
            Assert.Equal(["Café en grano", "Café molido"], app.FindAll(".category-wrap .category-title-name").Select(l => l.TextContent));
            // Best sellers of the category and its subcategories, the best first.
            var sellers = app.FindAll(".product-list .product-name").Select(n => n.TextContent).ToList();
            Assert.Equal("Café molido Tradicional 250 g", sellers.First());
            Assert.Equal(5, sellers.Count);
            Assert.All(sellers, name => Assert.StartsWith("Café", name));
        }, Wait);
    }

    [Fact]
    public async Task A_category_s_products_are_those_of_the_brands_and_price_range_in_the_address()
    {
        var app = await RenderAppAsync("/Catalog/Category/Catalog/CAFE/Nevado_Sierra Alta/7/20/0/1");

        // Café's products of those two brands whose price (after discount) is from 7 to 20: not Nevado 1 kg ($22), not the
        // $6.90 ground coffee; Sierra Alta 500 g is $10.62 after its discount.
        await ScrollUntil(app, names => Assert.Equal(["Café en grano Origen Huila 340 g", "Café en grano Sierra Alta 500 g", "Café molido Descafeinado 250 g"], names));
        app.WaitForAssertion(() => Assert.Equal("Café", app.Find("h1 strong").TextContent), Wait);
    }

    [Fact]
    public async Task A_category_s_banners_show_above_its_products_once_the_page_knows_the_gallery_is_on()
    {
        // The gallery's state comes from local storage first and is refreshed from the backend behind it: the first visit
        // learns it, the next one shows the banners.
        var app = await RenderAppAsync("/Catalog/Category/Catalog/CAFE/ALLBRANDS/0/0/0/1");
        app.WaitForAssertion(() => Assert.Equal("Café", app.Find("h1 strong").TextContent), Wait);
        Get<NavigationManager>().NavigateTo("/Catalog/Category/Catalog/DESAYUNO/ALLBRANDS/0/0/0/1");
        app.WaitForAssertion(() => Assert.Equal("Desayuno", app.Find("h1 strong").TextContent), Wait);

        Get<NavigationManager>().NavigateTo("/Catalog/Category/Catalog/CAFE/ALLBRANDS/0/0/0/1");

        app.WaitForAssertion(() => Assert.Equal(["Café de origen", "Recién tostado"], app.FindAll(".banners-slide-category img").Select(i => i.GetAttribute("alt"))), Wait);
    }

    [Fact]
    public async Task Offline_the_catalog_kept_in_the_browser_is_filtered_by_category_brand_and_price_sorted_and_paged()
    {
        await StartAsync();
        var catalog = Get<ICatalogFeed>();
        // The feed fetches the whole catalog (compressed) some seconds after the start and keeps it in local storage.
        await WaitUntil(() => Browser.LocalStorage.ContainsKey("Catalog.Products"), TimeSpan.FromSeconds(90));
        // The browser reports the network gone.
        ((ServerConnection)Get<IServerConnection>()).JSStatusChanged(MonitorNetworkEnums.StatusTypes.Disconnected);

        var coffee = await catalog.FindAsync(new FilterCatalogDTO
        {
            BusinessId = "TELVOFEN", CategoryCode = "CAFE", Brands = ["nevado", "Sierra Alta"], PriceStart = 7, PriceEnd = 20,
        });
        var pages = new List<List<string>>();
        for (var page = 1; page <= 3; page++)
            pages.Add((await catalog.FindAsync(new FilterCatalogDTO { BusinessId = "TELVOFEN", CategoryCode = "DESPENSA", PageSize = 3, PageIndex = page }))
                .Products.Select(p => p.ProductCode).ToList());
        var cheapest = await catalog.FindAsync(new FilterCatalogDTO { BusinessId = "TELVOFEN", CategoryCode = "DESPENSA", OrderBy = "PRICE", PageSize = 3, PageIndex = 1 });

        // CAFE's subcategories count, brands match in any case, the range is on the list price: not P003 ($6.90), not P002 ($22).
        Assert.Equal(["01-0100009", "P001", "P004"], coffee.Products.Select(p => p.ProductCode));
        Assert.Equal([3, 3, 1], pages.Select(p => p.Count));
        Assert.Equal(7, pages.SelectMany(p => p).Distinct().Count());
        // The page is cut from the sorted list: the three cheapest of the seven.
        Assert.Equal(["03-0200015", "03-0100013", "P008"], cheapest.Products.Select(p => p.ProductCode));
    }

    private static async Task WaitUntil(Func<bool> condition, TimeSpan timeout)
    {
        var until = DateTime.UtcNow + timeout;
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < until, "timed out");
            await Task.Delay(200);
        }
    }
}

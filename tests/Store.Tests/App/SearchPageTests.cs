/*
 * Exercises the search page through the app and the search feed: the header's search box, a search
 * with no results, the page without keywords, and paging. Before the header's box is used, the
 * tests wait until its category select has more than one option. Results are read with
 * ScrollUntil. The last test calls the feed directly with pages of two results.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.DTO.Requests;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;

namespace Store.Tests.App;

/// <summary>The search page: results for keywords, none, the browser of categories, brands and deals, and the header's box.</summary>
public class SearchPageTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

    public SearchPageTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task The_header_s_search_box_leads_to_the_results_for_its_keywords()
    {
        // The header is ready once its category select has more than one option.
        var app = await RenderAppAsync("/");
        // The header is ready once its category list has come.
        app.WaitForAssertion(() => Assert.True(app.FindAll("select.select-category option").Count > 1), Wait);

        // The keywords are typed first, then Enter submits them.
        await app.InvokeAsync(() => app.Find("input.input-search").Input("miel"));
        await app.InvokeAsync(() => app.Find("input.input-search").KeyPress("Enter"));

        // The keywords go into the path, followed by a trailing slash.
        Assert.EndsWith("/Search/miel/", Get<NavigationManager>().Uri);
        // The results are read through ScrollUntil until its assertion holds for the names.
        await ScrollUntil(app, names => Assert.Equal(["Miel de abejas 500 g"], names));
        Assert.Contains("Resultados para \"miel\"", app.Find(".mc-label-title").TextContent);
    }

    [Fact]
    public async Task A_search_that_finds_nothing_says_so()
    {
        var app = await RenderAppAsync("/Search/zzzz");

        app.WaitForAssertion(() => Assert.Equal("No hay resultados", app.Find(".grid-product-responsive h4").TextContent), Wait);
        // With no results, no infinite list is rendered at all.
        Assert.Empty(app.FindComponents<InfiniteScrolling<ProductModel>>());
    }

    [Fact]
    public async Task Without_keywords_the_page_offers_the_categories_the_brands_and_the_deals()
    {
        // As a visitor gets there: from a page whose header has loaded the categories, the search box left empty.
        var app = await RenderAppAsync("/");
        app.WaitForAssertion(() => Assert.True(app.FindAll("select.select-category option").Count > 1), Wait);
        // The search button is clicked with the box left empty.
        await app.InvokeAsync(() => app.Find("button.btn-search").Click());
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll("label.prevsearch-accordion-title")), Wait);

        // Opens the categories.
        await app.InvokeAsync(() => app.Find("label.prevsearch-accordion-title").Click());

        app.WaitForAssertion(() =>
        {
            Assert.Contains("prevsearch-show-items", app.Find("li.preview-search-content-item").ClassName);
            var lists = app.FindAll(".preview-search-content-item-content");
            // The lists come in a fixed order: categories, then brands, then deals.
            Assert.Equal(3, lists.Count);
            Assert.Contains(lists[0].QuerySelectorAll("a"), a => a.TextContent == "Café" && a.GetAttribute("href") == "/Catalog/Categories/Catalog/CAFE");
            // A brand link carries the brand name followed by fixed segments.
            Assert.Contains(lists[1].QuerySelectorAll("a"), a => a.TextContent == "Nevado" && a.GetAttribute("href") == "/Catalog/Category/Catalog/Catalog/Nevado/0/0/0/1");
            // The deals with their discounts, by the discount's value: the jam's is an amount, the others a share.
            var deals = lists[2].QuerySelectorAll("a.search-item-deal")
                .Select(a => a.QuerySelector(".search-product-name").TextContent + ": " + a.QuerySelector(".mc-badge").TextContent).ToList();
            // The order is checked exactly; the jam's badge is an amount, the other three are
            // percentages.
            Assert.Equal(["Mermelada de mora 300 g: -$0.75", "Prensa francesa 600 ml: 20 %", "Café en grano Sierra Alta 500 g: 15 %", "Huevos de gallina AA x30: 10 %"], deals);
        }, Wait);
    }

    [Fact]
    public async Task Search_results_come_page_after_page()
    {
        await StartAsync();
        var search = Get<ISearchFeed>();

        var pages = new List<List<string>>();
        // Pages 1 to 4 of two results each for "cafe", including subcategories and with no brand
        // filter.
        for (var page = 1; page <= 4; page++)
            pages.Add((await search.FindProductsAsync(new FindProductsDTO { Keywords = "cafe", Pagesize = 2, Pageindex = page, IncludeSubcategories = true, Brands = [] }))
                .Select(p => p.ProductCode).ToList());

        // Three full pages and an empty fourth, so there are six matches in all.
        Assert.Equal([2, 2, 2, 0], pages.Select(p => p.Count));
        // Six distinct codes across the pages means no product repeats from one page to the next.
        Assert.Equal(6, pages.SelectMany(p => p).Distinct().Count());
    }
}

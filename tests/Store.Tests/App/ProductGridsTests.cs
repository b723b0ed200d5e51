/*
 * Renders the product-grid pages and compares the product names found inside main.page-body, read
 * through Names. Featured products and best sellers are compared in page order. Deals are compared
 * after sorting. One test skips rendering and asks the products feed directly.
 */
namespace Store.Tests.App;

/// <summary>The product grids: featured products, deals, recent purchases (best sellers).</summary>
public class ProductGridsTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

    public ProductGridsTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task Featured_products_shows_the_six_products_the_page_names()
    {
        var app = await RenderAppAsync("/FeaturedProducts");

        // The order matters here: the names must match the page's six products one by one.
        app.WaitForAssertion(() => Assert.Equal(
            ["Arroz integral 1 kg", "Frijol rojo 500 g", "Azúcar morena 1 kg", "Avena en hojuelas 500 g", "Café en grano Origen Huila 340 g", "Queso campesino 500 g"],
            Names(app)), Wait);
    }

    [Fact]
    public async Task Deals_shows_the_discounted_products_only()
    {
        var app = await RenderAppAsync("/Product/Deals");

        // The deals are sorted before comparing, so any order on the page passes.
        app.WaitForAssertion(() => Assert.Equal(
            ["Café en grano Sierra Alta 500 g", "Huevos de gallina AA x30", "Mermelada de mora 300 g", "Prensa francesa 600 ml"],
            Names(app).Order()), Wait);
    }

    [Fact]
    public async Task Recent_purchases_shows_the_best_sellers_the_best_first()
    {
        var app = await RenderAppAsync("/recentPurchases");

        app.WaitForAssertion(() =>
        {
            var names = Names(app);
            // Twelve products in all; only the first three are checked in order.
            Assert.Equal(12, names.Count);
            Assert.Equal(["Huevos de gallina AA x30", "Café molido Tradicional 250 g", "Panela orgánica 1 kg"], names.Take(3));
        }, Wait);
    }

    [Fact]
    public async Task Each_list_of_selected_products_gets_its_own_products()
    {
        // Only the products feed is used, so no page is rendered.
        await StartAsync();
        var feed = Get<TelvoFen.Shared.Feed.IProductsFeed>();

        // The home's carousels and the featured products page each name their own codes.
        Assert.Equal(["P001"], (await feed.GetSelecteProductsAsync(["P001"])).Select(p => p.ProductCode));
        Assert.Equal(["P003"], (await feed.GetSelecteProductsAsync(["P003"])).Select(p => p.ProductCode));
    }

    /// <summary>
    /// The lookup is limited to main.page-body, so any product names elsewhere in the app are not
    /// counted.
    /// </summary>
    private static List<string> Names(IRenderedComponent<WebApp.App> app) =>
        app.FindAll("main.page-body .product-name").Select(n => n.TextContent).ToList();
}

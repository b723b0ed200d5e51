/*
 * Renders the storefront home page signed out and checks the seeded product's card and price in
 * the carousel, together with the category tree and the footer.
 */
namespace Store.Tests.App;

public class HomePageTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public HomePageTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task The_home_page_shows_the_seeded_products_with_their_prices_in_a_carousel()
    {
        var app = await RenderAppAsync("/");

        // Retried for up to 20 seconds, because the carousel, category tree and footer fill in
        // after their data arrives.
        app.WaitForAssertion(() =>
        {
            var card = app.FindAll(".carousel-component .carousel-content-item")
                .FirstOrDefault(e => e.QuerySelector(".item-caption")?.TextContent == "Café en grano Sierra Alta 500 g");
            Assert.NotNull(card);
            Assert.Contains("$ 12.5", card.TextContent);
            Assert.Contains("Café en grano", app.Find(".mc-category-tree").TextContent);
            Assert.Contains("TelvoFen Market", app.Find("footer .copyright").TextContent);
        }, TimeSpan.FromSeconds(20));
    }
}

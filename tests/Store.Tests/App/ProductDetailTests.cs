/*
 * Opens product pages of the demo catalog and checks what a visitor and a signed-in customer see
 * and do there: title, price and list price, the quantity stepper, adding to the cart, the
 * breadcrumb and related carousel, the wish-list heart, reviews and the record of views. Each test
 * renders a product URL and first waits, with the shared Wait, for the product title to appear.
 * Effects outside the page, such as recorded views, are read from Api.Store. Navigating to another
 * product and back is used to show which state is kept across pages and which is not.
 */
using Microsoft.AspNetCore.Components;

namespace Store.Tests.App;

/// <summary>The product page: price and discount, add to cart, breadcrumb, related products, wish list, reviews, browsing history.</summary>
public class ProductDetailTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// One long timeout, shared by every WaitForAssertion in the class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);

    public ProductDetailTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task A_product_added_to_the_cart_from_its_page_raises_the_header_s_cart_count()
    {
        // The slug after the code is optional; other tests open products by code alone.
        var app = await RenderAppAsync("/Product/Detail/P002/cafe-en-grano-nevado-1-kg");
        app.WaitForAssertion(() => Assert.Equal("Café en grano Nevado 1 kg", app.Find(".product-detail label.mc-label-title").TextContent), Wait);
        // An empty cart's badge has no text at all, not a 0.
        Assert.Empty(app.Find(".badge-item-cart").TextContent.Trim());

        On(app, () => app.Find(".product-detail button.product-card-button").Click());

        // One click adds one unit, so the header count goes from empty to 1.
        app.WaitForAssertion(() => Assert.Equal("1", app.Find(".badge-item-cart").TextContent.Trim()), Wait);
        // The breadcrumb runs from home through the product's categories; the related products follow.
        Assert.Equal(["Café", "Café en grano"], app.FindAll("ol.breadcrumb a span").Select(s => s.TextContent).Where(t => t != "").Distinct());
        // P002's related-products carousel holds exactly one product.
        Assert.Equal(["Café en grano Sierra Alta 500 g"], app.FindAll(".carousel-component .product-name").Select(n => n.TextContent));
    }

    [Fact]
    public async Task Another_product_page_opens_at_its_first_step_whatever_the_last_one_was_set_to()
    {
        var app = await RenderAppAsync("/Product/Detail/P003");
        app.WaitForAssertion(() => Assert.Equal("Café molido Tradicional 250 g", app.Find(".product-detail label.mc-label-title").TextContent), Wait);
        // Two clicks on the stepper's add take the quantity from 1 to 3.
        On(app, () => app.Find(".product-detail .mc-stepper .add").Click());
        On(app, () => app.Find(".product-detail .mc-stepper .add").Click());
        app.WaitForAssertion(() => Assert.Equal("3", app.Find(".product-detail input.input-step").GetAttribute("value")), Wait);

        Get<NavigationManager>().NavigateTo("/Product/Detail/P002");

        app.WaitForAssertion(() => Assert.Equal("Café en grano Nevado 1 kg", app.Find(".product-detail label.mc-label-title").TextContent), Wait);
        // The newly opened product starts at 1, not at the 3 left on P003.
        Assert.Equal("1", app.Find(".product-detail input.input-step").GetAttribute("value"));
    }

    /// <summary>
    /// Each case gives the product code, the first price label, and the list price beside it, or
    /// null where there is none. Worked: 12.5 less 15 % is 10.625, shown as $ 10.62; 3.75 less 0.75
    /// is $ 3; 35 plus 19 % is 41.65.
    /// </summary>
    [Theory]
    [InlineData("P001", "$ 10.62", "$ 12.5")]   // 15 % off
    [InlineData("P007", "$ 3", "$ 3.75")]       // $0.75 off
    [InlineData("P002", "$ 22", null)]          // no discount
    [InlineData("P012", "$ 41.65", null)]       // no discount, tax collected: 35 + 19 %
    public async Task The_price_shown_is_the_discounted_one_with_the_list_price_beside_it(string code, string price, string listPrice)
    {
        var app = await RenderAppAsync("/Product/Detail/" + code);

        app.WaitForAssertion(() =>
        {
            var prices = app.FindAll("label.product-price");
            Assert.Equal(price, prices[0].TextContent);
            // SingleOrDefault allows at most one list-price label; when there is none it yields
            // null, which matches the null cases.
            Assert.Equal(listPrice, app.FindAll("label.product-price.real").SingleOrDefault()?.TextContent);
        }, Wait);
    }

    [Fact]
    public async Task A_signed_in_customer_toggles_the_wish_list_and_posts_a_review_that_the_page_then_shows()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/Product/Detail/P003");
        app.WaitForAssertion(() => Assert.Equal("Café molido Tradicional 250 g", app.Find(".product-detail label.mc-label-title").TextContent), Wait);

        // One click fills the heart, and a second click empties it again.
        On(app, () => app.Find(".action-buttons button.button-action").Click());
        app.WaitForAssertion(() => Assert.Contains("fill-heart", app.Find(".action-buttons button.button-action").ClassName), Wait);
        On(app, () => app.Find(".action-buttons button.button-action").Click());
        app.WaitForAssertion(() => Assert.DoesNotContain("fill-heart", app.Find(".action-buttons button.button-action").ClassName), Wait);

        // Index 3 is the fourth star, which is why four filled stars are expected at the end.
        On(app, () => app.FindAll(".product-detail-comments-container .start-item")[3].Click());
        // The second input of the review form takes the review's title.
        On(app, () => app.FindAll(".product-detail-comments-container input.mc-input")[1].Change("Muy bueno"));
        On(app, () => app.Find(".product-detail-comments-container textarea").Change("Buen aroma y molienda pareja."));
        On(app, () => app.Find(".product-detail-comments-container button.mc-btn-primary").Click());

        // The page is left and reopened, so the review shown below must be read back after it was
        // posted.
        Get<NavigationManager>().NavigateTo("/Product/Detail/P002");
        app.WaitForAssertion(() => Assert.Equal("Café en grano Nevado 1 kg", app.Find(".product-detail label.mc-label-title").TextContent), Wait);
        Get<NavigationManager>().NavigateTo("/Product/Detail/P003");
        app.WaitForAssertion(() =>
        {
            var review = app.Find(".product-detail-review-item");
            Assert.Equal("Muy bueno", review.QuerySelector(".product-detail-review-resume").TextContent);
            Assert.Equal("Buen aroma y molienda pareja.", review.QuerySelector(".product-detail-review-comment").TextContent);
            // Filled stars are the .fa-star elements without the .far class.
            Assert.Equal(4, review.QuerySelectorAll(".fa-star:not(.far)").Length);
        }, Wait);
    }

    [Fact]
    public async Task A_signed_in_customer_s_view_of_a_product_is_recorded_with_its_duration_when_they_move_on()
    {
        await SignInAsync();
        var app = await RenderAppAsync("/Product/Detail/P010");
        app.WaitForAssertion(() => Assert.Equal("Aceite de oliva extra virgen 500 ml", app.Find(".product-detail label.mc-label-title").TextContent), Wait);
        var userId = Get<TelvoFen.Shared.Services.IInfoUser>().Id;
        // A view is recorded as soon as the page opens, before the customer leaves it.
        app.WaitForAssertion(() => Assert.Contains(Api.Store.Views, v => v.UserId == userId && v.ProductCode == "P010"), Wait);
        // Stays 1.2 s longer on the page; after leaving, the duration must be at least 2 seconds.
        await Task.Delay(1200);

        Get<NavigationManager>().NavigateTo("/Product/Detail/P002");

        // Leaving the page sets DurationSeconds on the view that was already recorded.
        app.WaitForAssertion(() => Assert.Contains(Api.Store.Views, v => v.UserId == userId && v.ProductCode == "P010" && v.DurationSeconds >= 2), Wait);
    }
}

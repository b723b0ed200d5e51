/*
 * Tests the wish list end to end against the in-process backend, each test first signing in as the
 * demo customer. They drive it three ways: the WishListButton heart rendered in the app's
 * cascades, the /WishList page in WebApp's full App, and the IWishList service directly. Results
 * are checked through IWishListFeed and the server's in-memory orders. Each test works on its own
 * product code, since the class's tests share one server's state.
 */
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>The wish list (/WishList) and the heart that toggles a product in it, signed in as the demo customer.</summary>
public class WishListTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    public WishListTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task A_product_wished_with_the_heart_is_listed_then_added_to_the_cart_and_removed_from_the_list()
    {
        await SignInAsync();
        var heart = RenderWithCascades<WishListButton>(p => p.Add(c => c.ProductCode, "P003"));
        heart.Find("button").Click();
        heart.WaitForAssertion(() => Assert.Contains("fill-heart", heart.Find("button").ClassName), Wait);

        var app = await RenderAppAsync("/WishList");
        app.WaitForAssertion(() => Assert.Equal("P003", app.Find(".wish-list .product-detail .mc-label-title-small").TextContent), Wait);

        // Clicked on the renderer's dispatcher, so a render in between can't leave the click on a
        // handler that is gone.
        On(app, () => app.Find(".wishlist-btn-add-to-card").Click());
        // The cart reaches the server some time after the click, so this waits for it before the
        // plain assertion.
        await Fakes.Eventually.True(() => InCart("P003"), 10000);
        Assert.True(InCart("P003"));

        On(app, () => app.Find(".wishlist-btn-remove").Click());
        app.WaitForAssertion(() => Assert.Empty(app.FindAll(".wish-list .product-detail")), Wait);
        Assert.DoesNotContain(await Get<IWishListFeed>().GetWishList(), p => p.ProductCode == "P003");
    }

    [Fact]
    public async Task Toggling_a_product_inserts_it_in_the_list_and_toggling_it_again_deletes_it()
    {
        await SignInAsync();
        var wishList = Get<IWishList>();

        // Toggling a product that isn't listed inserts it, and toggling it again deletes it; each
        // call reports success and which of the two it did.
        Assert.Equal((true, "Inserted"), await wishList.ToggleToWishList("P004"));
        Assert.Contains(await Get<IWishListFeed>().GetWishList(), p => p.ProductCode == "P004");

        Assert.Equal((true, "Deleted"), await wishList.ToggleToWishList("P004"));
        Assert.DoesNotContain(await Get<IWishListFeed>().GetWishList(), p => p.ProductCode == "P004");
    }

    [Fact]
    public async Task A_heart_already_shown_fills_when_the_wish_list_it_is_in_arrives()
    {
        await SignInAsync();
        var heart = RenderWithCascades<WishListButton>(p => p.Add(c => c.ProductCode, "P005"));
        Assert.DoesNotContain("fill-heart", heart.Find("button").ClassName);

        // Wished elsewhere (another page's button): the list is fetched again and every heart hears of its product.
        Assert.True(await Get<IWishList>().InsertWish("P005"));

        // The heart fills only when the refetched list reaches it, so this waits instead of
        // checking at once.
        heart.WaitForAssertion(() => Assert.Contains("fill-heart", heart.Find("button").ClassName), Wait);
    }

    private bool InCart(string productCode)
    {
        var userId = Get<IInfoUser>().Id;
        // Gate is held while reading the orders, because the server's request threads may be
        // writing them at the same time.
        lock (Api.Store.Gate)
            return Api.Store.Orders.Values.Any(o => o.IsCart && o.Head.UserId == userId && o.Lines.Any(l => l.IdReference == productCode));
    }
}

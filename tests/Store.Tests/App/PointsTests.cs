using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>The points page (/points) of the demo customer, whose business gives points on purchases.</summary>
public class PointsTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    public PointsTests(StoreAppFixture api) : base(api) { }

    [Fact]
    public async Task The_points_page_shows_the_balance_and_the_points_an_order_earned()
    {
        await SignInAsync();
        int earned;
        lock (Api.Store.Gate)
        {
            // An order placed at the checkout (issue "Cart and checkout"): the stand-in's own placing of a cart.
            var store = Api.Store;
            var cart = store.Cart("POINTS-ORDER", Get<IInfoUser>().Id, "TELVOFEN");
            store.UpsertLine(cart, store.Product("P002"), 2, null, null, true);
            Assert.Null(store.PlaceOrder(cart, "OrderDelivery", "BankTransferPayment", null, null, null));
            earned = (int)Math.Floor(cart.Head.GrandTotal);
        }
        Assert.True(earned > 0);

        var app = await RenderAppAsync("/points");

        // The seeded customer's 50 welcome points and the order's.
        app.WaitForAssertion(() => Assert.StartsWith((50 + earned) + " ", app.Find(".points-total-title").TextContent), Wait);
        var history = app.FindAll(".points-transactions-item .points-received").Select(e => e.TextContent).ToList();
        Assert.Equal([earned.ToString(), "50"], history);
    }
}

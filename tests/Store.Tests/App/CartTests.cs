/*
 * Tests the cart end to end against the StoreApi server. The app's own ICart service adds
 * products, and the tests wait until the server's order record shows each line before /Cart is
 * rendered. Clicks on the rendered page are then checked twice: in the text the page shows, and in
 * the server's order found under the app's current OrderId. The offline test cuts the SignalR hub
 * and marks the network down, so changes pile up in local storage under "UpdatePendingItems" until
 * InitHub reconnects and they reach the server. CartRuleTests changes the shared business's
 * quantity step and restores it, and checks coupons the server refuses.
 */
using Microsoft.AspNetCore.SignalR.Client;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Utils.Device.SignalR;

namespace Store.Tests.App;

/// <summary>The cart (/Cart, the mini cart and the offline queue) through the app's own services and pages over StoreApi.</summary>
public class CartTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public CartTests(StoreAppFixture api) : base(api) { }

    /// <summary>
    /// Reads the server's order record for the cart the app is using now, keyed by
    /// IInfoUser.OrderId, so assertions see what the server stored and not what the page shows.
    /// </summary>
    private StoreApi.OrderRec ServerCart() => Api.Store.Orders[Get<IInfoUser>().OrderId];

    /// <summary>
    /// Adds the products one at a time and waits for each to show up on the server before adding
    /// the next, so the page is rendered over a cart that already holds every line. With no codes
    /// it only starts the app and renders an empty cart.
    /// </summary>
    private async Task<IRenderedComponent<WebApp.App>> CartWith(params string[] productCodes)
    {
        await StartAsync();
        foreach (var code in productCodes)
        {
            Get<ICart>().AddToCart(code, 1, "PRODUCT");
            await Eventually(() => ServerCart().Lines.Any(l => l.IdReference == code));
        }

        return await RenderAppAsync("/Cart");
    }

    /// <summary>
    /// Polls the condition every 50 ms for up to 30 seconds. It then checks the condition once
    /// more, so a timeout ends in a failed Assert.True rather than an exception.
    /// </summary>
    private static async Task Eventually(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (!condition() && DateTime.UtcNow < until)
            await Task.Delay(50);
        Assert.True(condition());
    }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>
    /// The cart summary's text with spaces removed, so "Total $19.44" is compared as "Total$19.44".
    /// </summary>
    private static string Summary(IRenderedComponent<WebApp.App> app) => app.Find(".cart-detail").TextContent;

    [Fact]
    public async Task The_cart_lists_its_lines_and_follows_a_quantity_change_and_a_deleted_line_in_its_totals()
    {
        // P005 (the eggs) shows $8.82 a unit and the two lines total $19.44, so the other line
        // (P001, "Café en grano") comes to 19.44 − 8.82 = 10.62.
        var app = await CartWith("P005", "P001");
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".minicart-item").Count), Wait);
        var eggs = app.FindAll(".minicart-item").Single(l => l.TextContent.Contains("Huevos de gallina AA x30"));
        Assert.Contains("$8.82", eggs.TextContent);
        Assert.NotNull(eggs.QuerySelector(".product-image img"));
        Assert.Contains("Total$19.44", Summary(app).Replace(" ", string.Empty));

        // Adding one egg raises P005 to 2 on the server. The total grows by one unit's price:
        // 19.44 + 8.82 = 28.26.
        eggs.QuerySelector("button.add").Click();
        await Eventually(() => ServerCart().Lines.Single(l => l.IdReference == "P005").Quantity == 2);
        app.WaitForAssertion(() => Assert.Contains("Total$28.26", Summary(app).Replace(" ", string.Empty)), Wait);

        // Removing the coffee line leaves two eggs: 2 × 8.82 = 17.64.
        On(app, () => app.FindAll(".minicart-item").Single(l => l.TextContent.Contains("Café en grano")).QuerySelector("button.trash").Click());
        app.WaitForAssertion(() => Assert.Single(app.FindAll(".minicart-item")), Wait);
        Assert.DoesNotContain(ServerCart().Lines, l => l.IdReference == "P001");
        app.WaitForAssertion(() => Assert.Contains("Total$17.64", Summary(app).Replace(" ", string.Empty)), Wait);
    }

    [Fact]
    public async Task A_seeded_coupon_lowers_the_total_until_it_is_removed_and_an_unknown_one_is_refused_with_the_codes_message()
    {
        var app = await CartWith("P005");
        app.WaitForAssertion(() => Assert.Contains("Total$8.82", Summary(app).Replace(" ", string.Empty)), Wait);

        // A code the server doesn't know: the dialog shows its message, no coupon is stored on the
        // order, and the dialog is closed before the next attempt.
        On(app, () => app.Find("button.cart-btn-coupon").Click());
        app.WaitForElement(".mc-modal-body input.form-control", Wait).Change("NOEXISTE");
        On(app, () => app.Find(".mc-modal-body button.mc-btn-primary").Click());
        app.WaitForAssertion(() => Assert.Contains("El cupón no es válido.", app.Find(".dialog-container").TextContent), Wait);
        Assert.Null(ServerCart().Coupon);
        On(app, () => app.Find(".dialog-container button").Click());

        On(app, () => app.Find("button.cart-btn-coupon").Click());
        app.WaitForElement(".mc-modal-body input.form-control", Wait).Change("BIENVENIDO10");
        On(app, () => app.Find(".mc-modal-body button.mc-btn-primary").Click());
        // The coupon takes the total from 8.82 to 7.94, 0.88 off, and the coupon button then shows
        // the applied code.
        app.WaitForAssertion(() => Assert.Contains("Total$7.94", Summary(app).Replace(" ", string.Empty)), Wait);
        Assert.Contains("BIENVENIDO10", app.Find("button.cart-btn-coupon").TextContent);

        // Clicking the coupon button while a coupon is applied removes it: the total goes back to
        // 8.82 and the server's order has no coupon.
        On(app, () => app.Find("button.cart-btn-coupon").Click());
        app.WaitForAssertion(() => Assert.Contains("Total$8.82", Summary(app).Replace(" ", string.Empty)), Wait);
        Assert.Null(ServerCart().Coupon);
    }

    [Fact]
    public async Task An_empty_cart_says_so()
    {
        var app = await CartWith();

        app.WaitForAssertion(() => Assert.Contains("Tu carrito está vacío", app.Find(".cart-empty").TextContent), Wait);
        Assert.Empty(app.FindAll(".minicart-item"));
    }

    [Fact]
    public async Task The_header_mini_cart_shows_the_item_count()
    {
        var app = await CartWith("P005", "P001");

        // The header badge counts lines: two distinct products give "2".
        app.WaitForAssertion(() => Assert.Equal("2", app.Find(".badge-item-cart").TextContent.Trim()), Wait);
    }

    [Fact]
    public async Task Changes_made_offline_are_queued_and_sent_when_back_online()
    {
        var app = await CartWith("P005", "P001");
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".minicart-item").Count), Wait);
        // The cast reaches HubConnection, JSStatusChanged and InitHub on the concrete
        // ServerConnection. The wait for Connected makes sure the hub disposed below had a live
        // connection to lose.
        var network = (ServerConnection)Get<IServerConnection>();
        await Eventually(() => network.HubConnection?.State == HubConnectionState.Connected);

        // The network goes: the app's hub loses its server for good and the browser says it is offline.
        await network.HubConnection.DisposeAsync();
        // Run through the renderer's dispatcher, because the status change re-renders components.
        await app.InvokeAsync(() => network.JSStatusChanged(MonitorNetworkEnums.StatusTypes.Disconnected));
        On(app, () => app.FindAll(".minicart-item").Single(l => l.TextContent.Contains("Café en grano")).QuerySelector("button.trash").Click());
        app.WaitForAssertion(() => Assert.Single(app.FindAll(".minicart-item")), Wait);
        On(app, () => app.FindAll(".minicart-item").Single(l => l.TextContent.Contains("Huevos")).QuerySelector("button.add").Click());
        // Two entries are queued, one for the deleted coffee line and one for the egg quantity
        // change. .Result blocks on the read inside the poll.
        await Eventually(() => Get<ILocalStorageService>().GetItemAsync<List<UpdatePendingItems>>("UpdatePendingItems").Result?.Count == 2);
        // While offline the server has neither change: P005 is still 1 and P001 is still there.
        Assert.Equal(1, ServerCart().Lines.Single(l => l.IdReference == "P005").Quantity);
        Assert.Contains(ServerCart().Lines, l => l.IdReference == "P001");

        // The network is back: the hub reaches the server again (as App opens it), which brings the app online.
        await network.InitHub();
        // After reconnecting, the queue is replayed in order: P001 is deleted and P005 goes to 2.
        await Eventually(() => ServerCart().Lines.Count == 1 && ServerCart().Lines[0].IdReference == "P005" && ServerCart().Lines[0].Quantity == 2);
        // Once replayed, the pending-items key reads as null, so nothing would be sent twice.
        await Eventually(() => Get<ILocalStorageService>().GetItemAsync<List<UpdatePendingItems>>("UpdatePendingItems").Result == null);
    }
}

/// <summary>The cart's rules: the business's quantity step and the coupons it refuses.</summary>
public class CartRuleTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public CartRuleTests(StoreAppFixture api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    private StoreApi.OrderRec ServerCart() => Api.Store.Orders[Get<IInfoUser>().OrderId];

    private async Task Eventually(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (!condition() && DateTime.UtcNow < until)
            await Task.Delay(50);
        Assert.True(condition());
    }

    [Fact]
    public async Task Quantities_move_by_the_businesss_step_and_not_below_it()
    {
        // The business record lives on the server the class fixture shares. The finally block puts
        // the step back to 1, so other tests keep the usual step.
        Api.Store.Business("TELVOFEN").CustomFields.StepProductQuantity = 2;
        try
        {
            await StartAsync();
            // The line starts at 2, the step itself.
            Get<ICart>().AddToCart("P005", 2, "PRODUCT");
            await Eventually(() => ServerCart().Lines.Any(l => l.IdReference == "P005"));
            var app = await RenderAppAsync("/Cart");
            app.WaitForAssertion(() => Assert.Single(app.FindAll(".minicart-item")), Wait);

            On(app, () => app.Find(".minicart-item button.add").Click());
            // With a step of 2, "add" goes 2 → 4 and "sub" goes 4 → 2.
            await Eventually(() => ServerCart().Lines.Single().Quantity == 4);
            On(app, () => app.Find(".minicart-item button.sub").Click());
            await Eventually(() => ServerCart().Lines.Single().Quantity == 2);
            // A further "sub" would go below the step. There is no change to wait for, so a fixed
            // 2.5 s pause lets any update arrive before the quantity is checked to still be 2.
            On(app, () => app.Find(".minicart-item button.sub").Click());
            await Task.Delay(2500);
            Assert.Equal(2, ServerCart().Lines.Single().Quantity);
        }
        finally
        {
            Api.Store.Business("TELVOFEN").CustomFields.StepProductQuantity = 1;
        }
    }

    [Theory]
    [InlineData("NOEXISTE")]     // no such coupon
    [InlineData("VENCIDO")]      // no longer active
    [InlineData("CAFE5")]        // the cart is below its minimum of 20.00
    public async Task A_coupon_the_store_refuses_leaves_the_cart_as_it_was(string code)
    {
        await StartAsync();
        Get<ICart>().AddToCart("P005", 1, "PRODUCT");
        await Eventually(() => ServerCart().Lines.Count == 1);

        // Each refused code makes ApplyCouponCode return false.
        Assert.False(await Get<ICart>().ApplyCouponCode(code));

        var order = await Get<ICart>().GetOrderHeaderAsync();
        Assert.Null(order.CouponId);
        // The order keeps only P005's own discount: 9.80 listed less 8.82 charged is 0.98, so a
        // refused coupon adds nothing to it.
        Assert.Equal(0.98m, order.DiscountAmount);
    }
}

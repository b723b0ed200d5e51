/*
 * Tests the customer's order pages and the notification inbox against the backend fixture.
 * Accounts and orders are seeded directly in its in-memory store under Store.Gate, and orders are
 * moved on either through that store or through the fixture's HTTP routes under stub/. Each test
 * signs in a new account with its own email, so orders and messages from other tests do not change
 * its counts. The first group follows user jobs on rendered pages; the second checks the rules
 * behind them, such as timeline steps per order type and the unread count. The helpers at the end
 * build accounts, turn carts into cash-on-delivery orders, and post status or location changes.
 */
using Microsoft.AspNetCore.Components;
using SharedUI.Pages.Orders;
using StoreApi;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Tracking;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace Store.Tests.App;

/// <summary>Orders list, order detail (timeline, lines, reorder, live tracking, pushed status) and the notifications inbox.</summary>
public class OrdersTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    /// <summary>
    /// Shared timeout for the waits in this class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    public OrdersTests(StoreAppFixture api) : base(api) { }

    // ----- The jobs -----

    [Fact]
    public async Task The_orders_page_lists_the_customer_s_orders_twenty_at_a_time_as_the_list_scrolls()
    {
        var account = await SignInNewAccount("lista@example.com");
        // Twenty-one orders, one more than a page, so the second load must bring exactly one more.
        var orders = Enumerable.Range(0, 21).Select(_ => PlaceOrder(account, ("P003", 1))).ToList();
        var app = await RenderAppAsync("/Orders");

        var scrolling = app.FindComponent<InfiniteScrolling<OrderModel>>();
        // The first page is loaded by calling the component directly instead of scrolling.
        await app.InvokeAsync(scrolling.Instance.LoadMoreItems);
        app.WaitForAssertion(() => Assert.Equal(20, app.FindAll(".order-item-wrap").Count), Wait);
        var newest = app.FindAll(".order-item-wrap")[0].TextContent;
        // The newest order is listed first: the last one placed sits at index 0.
        Assert.Contains(orders[^1].Head.OrderId, newest);
        Assert.Contains("Estado: Pedido recibido", newest);
        Assert.Contains("Método de pago: Pago contra entrega", newest);
        Assert.Contains("Tipo de entrega: Entrega a domicilio", newest);

        await app.InvokeAsync(scrolling.Instance.LoadMoreItems);
        app.WaitForAssertion(() => Assert.Equal(21, app.FindAll(".order-item-wrap").Count), Wait);

        // Index 20 is the oldest order, the first one placed; clicking it opens its detail route.
        await app.InvokeAsync(() => app.FindAll(".order-item-wrap")[20].Click());
        Assert.EndsWith("/Orders/" + orders[0].Head.OrderId, Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task The_order_detail_shows_the_timeline_driver_totals_and_lines_that_the_search_filters()
    {
        var account = await SignInNewAccount("detalle@example.com");
        var order = PlaceOrder(account, ("P002", 2), ("P003", 1));
        // The order is moved to en route before rendering, so the detail shows the driver and the
        // five-step delivery timeline.
        await PostStatus(order, "delivery-enruta");

        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);

        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".grid-product-responsive .mc-card").Count), Wait);
        Assert.Equal(["Recibida", "En preparación", "Facturada", "En camino", "Entregada"], app.FindAll(".order-track-text-stat").Select(e => e.TextContent));
        Assert.Equal("Carlos Ruiz", app.Find(".driver-full-name").TextContent);
        // The expected total is formatted the same way in the test, with thousands grouping and
        // two decimals under the current culture.
        Assert.Equal($"${order.Head.Total:#,##0.00}", app.FindAll("dt").Single(d => d.TextContent == "Total:").NextElementSibling!.TextContent);

        // The search keeps only lines whose text matches; "molido" leaves a single card, whose
        // text is the quantity 1 followed by the product name.
        await app.InvokeAsync(() => app.Find("input[placeholder='Buscar productos']").Input("molido"));

        app.WaitForAssertion(() => Assert.Equal("1Café molido Tradicional 250 g", app.Find(".grid-product-responsive .mc-card").TextContent.Trim()), Wait);
        Assert.Single(app.FindAll(".grid-product-responsive .mc-card"));
    }

    [Fact]
    public async Task Reorder_puts_the_order_s_lines_back_in_the_cart_and_goes_home()
    {
        var account = await SignInNewAccount("reorden@example.com");
        var order = PlaceOrder(account, ("P002", 2), ("P003", 1));
        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);

        // The click sits inside WaitForAssertion so it is retried until the button exists; Single
        // also fails if two buttons have this label.
        app.WaitForAssertion(() => app.FindAll("button").Single(b => b.TextContent == "Volver a pedir").Click(), Wait);

        // Going home means the current Uri equals BaseUri.
        app.WaitForAssertion(() => Assert.Equal(Get<NavigationManager>().BaseUri, Get<NavigationManager>().Uri), Wait);
        var cart = await Get<IOrderFeed>().GetOrderDetailAsync();
        // Lines are sorted by code so their order in the cart does not matter; a null quantity is
        // compared as 0.
        Assert.Equal([("P002", 2m), ("P003", 1m)], cart.Select(l => (l.IdReference, l.Quantity ?? 0)).OrderBy(l => l.IdReference));
        Assert.Contains(JSInterop.Invocations["mcToasts.show"], i => Equals(i.Arguments[0], "Los productos del pedido se agregaron a tu carrito."));
    }

    [Fact]
    public async Task An_order_going_in_transit_shows_the_map_whose_delivery_marker_follows_the_locations_sent()
    {
        var account = await SignInNewAccount("rastreo@example.com");
        var order = PlaceOrder(account, ("P001", 1));
        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);
        app.WaitForAssertion(() => Assert.NotEmpty(app.FindAll(".order-track-step")), Wait);
        // There is no map while the order is not yet in transit.
        Assert.Empty(app.FindComponents<TrackingComponent>());

        await PostStatus(order, "delivery-enruta");
        app.WaitForAssertion(() => Assert.Single(app.FindComponents<TrackingComponent>()), Wait);
        // A location posted after the status change must reach the map through JS interop.
        await Post($"stub/orders/{order.Head.OrderId}/location?latitude=4.6150&longitude=-74.0750");

        app.WaitForAssertion(() =>
        {
            // Only the latest marker update is checked: argument 2 names the marker, and the last
            // entry of the list in argument 3 must be the posted point.
            var moved = JSInterop.Invocations["mapAddress.updateMarkerPosition"].Last();
            Assert.Equal("DeliveryMarker", moved.Arguments[2]);
            var last = ((List<LocationsDTO>)moved.Arguments[3]!).Last();
            Assert.Equal((4.6150m, -74.0750m), (last.Latitude, last.Longitude));
        }, Wait);
    }

    [Fact]
    public async Task A_status_change_pushed_to_the_customer_updates_the_open_order_s_timeline()
    {
        var account = await SignInNewAccount("push@example.com");
        var order = PlaceOrder(account, ("P001", 1));
        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);
        // A newly placed order has one completed step.
        app.WaitForAssertion(() => Assert.Equal(1, app.FindAll(".order-track-status-dot.completed").Count), Wait);

        // The backend moves the order on and pushes the change to the device (no tracking-hub message).
        lock (Api.Store.Gate) Api.Store.SetStatus(order, "delivery-facturado");
        AppConfigurations.NotificationType = "OrderStatusChange";
        // ProcessNotification reads these static values; the value is the order id and the status
        // code joined by "|".
        AppConfigurations.NotificationValue = order.Head.OrderId + "|delivery-facturado";
        await app.InvokeAsync(() => Get<INotifications>().ProcessNotification());

        // Facturada is the third step, so three dots are now completed.
        app.WaitForAssertion(() => Assert.Equal(3, app.FindAll(".order-track-status-dot.completed").Count), Wait);
    }

    [Fact]
    public async Task The_inbox_lists_the_messages_previews_one_and_marks_them_read()
    {
        var account = await SignInNewAccount("buzon@example.com");
        // Placing the order and moving it on leaves two inbox messages, both unread.
        await PostStatus(PlaceOrder(account, ("P001", 1)), "delivery-enproceso");
        var app = await RenderAppAsync("/notifications");

        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".notification-list-item").Count), Wait);
        Assert.Equal(2, app.FindAll(".notification-unread").Count);
        await app.InvokeAsync(() => app.FindAll(".notification-list-item").First(i => i.TextContent.Contains("recibido")).Click());

        app.WaitForAssertion(() => Assert.Contains("Te avisaremos cada vez que cambie su estado.", app.Find(".notification-preview-container").TextContent), Wait);
        // Every message of the account ends up read, not only the one previewed.
        app.WaitForAssertion(() => Assert.All(Inbox(account), m => Assert.False(m.UnRead)), Wait);
    }

    // ----- The rules they rest on -----

    [Fact]
    public async Task The_timeline_follows_the_order_type_s_steps_and_completes_those_up_to_the_current_one()
    {
        var account = await SignInNewAccount("pasos@example.com");
        // A picking order has no "En camino" step, so its timeline has four steps; status
        // Enproceso completes the first two.
        var order = PlaceOrder(account, ("P001", 1), orderType: "OrderPicking");
        lock (Api.Store.Gate) Api.Store.SetStatus(order, "Enproceso");

        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);

        app.WaitForAssertion(() => Assert.Equal(4, app.FindAll(".order-track-step").Count), Wait);
        var steps = app.FindAll(".order-track-step")
            .Select(s => (s.QuerySelector(".order-track-text-stat")!.TextContent, s.QuerySelector(".order-track-status-dot.completed") != null));
        Assert.Equal([("Recibida", true), ("En preparación", true), ("Facturada", false), ("Entregada", false)], steps);
    }

    [Fact]
    public async Task A_canceled_order_s_timeline_is_the_cancelation_alone()
    {
        var account = await SignInNewAccount("cancelada@example.com");
        var order = PlaceOrder(account, ("P001", 1));
        // A canceled status replaces the whole timeline with a single step.
        lock (Api.Store.Gate) Api.Store.SetStatus(order, "Canceled");

        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);

        app.WaitForAssertion(() => Assert.Equal("Cancelada", app.Find(".order-track-text-stat").TextContent), Wait);
        Assert.Single(app.FindAll(".order-track-step"));
    }

    [Fact]
    public async Task Reorder_of_an_order_the_backend_refuses_says_so_and_leaves_the_cart_empty()
    {
        // The order belongs to an account that is never signed in; the signed-in account tries to
        // reorder it, and the backend refuses.
        var other = NewAccount("otro@example.com");
        var order = PlaceOrder(other, ("P002", 1));
        await SignInNewAccount("ajeno@example.com");
        var app = await RenderAppAsync("/Orders/" + order.Head.OrderId);

        app.WaitForAssertion(() => app.FindAll("button").Single(b => b.TextContent == "Volver a pedir").Click(), Wait);

        app.WaitForAssertion(() => Assert.Contains(JSInterop.Invocations["mcToasts.show"], i => Equals(i.Arguments[0], "No se pudo volver a pedir.")), Wait);
        Assert.EndsWith("/Orders/" + order.Head.OrderId, Get<NavigationManager>().Uri);
        // The refused reorder adds nothing to the signed-in customer's cart.
        Assert.Empty(await Get<IOrderFeed>().GetOrderDetailAsync());
    }

    [Fact]
    public async Task The_unread_count_counts_unread_messages_only()
    {
        var account = await SignInNewAccount("contador@example.com");
        var order = PlaceOrder(account, ("P001", 1));
        var notifications = Get<INotificationFeed>();
        // Placing an order leaves one unread message.
        Assert.Equal(1, await notifications.GetInboxCount());

        await notifications.MarkAsRead();
        Assert.Equal(0, await notifications.GetInboxCount());

        // A status change adds one unread message, while the inbox holds both messages.
        await PostStatus(order, "delivery-enproceso");
        Assert.Equal(1, await notifications.GetInboxCount());
        Assert.Equal(2, (await notifications.GetUserInbox()).Count);
    }

    // ----- Helpers -----

    private async Task<Account> SignInNewAccount(string email)
    {
        // The account is seeded first, then signed in with the password whose hash was stored.
        var account = NewAccount(email);
        await SignInAsync(email, "Pedidos123*");
        return account;
    }

    private Account NewAccount(string email)
    {
        // The hash comes from the store's own HashPassword, so signing in with the plain password
        // matches it.
        var account = new Account
        {
            BusinessId = "TELVOFEN",
            Email = email,
            UserName = "Cliente",
            LastName = "Pedidos",
            PhoneNumber = "88881111",
            PrefixPhoneCode = "+52",
            PasswordHash = StoreApi.Store.HashPassword("Pedidos123*"),
            EmailConfirmed = true,
        };
        // Added under the gate because the server reads the same list.
        lock (Api.Store.Gate) Api.Store.Accounts.Add(account);
        return account;
    }

    /// <summary>An order the customer placed with cash on delivery (a cart of their own turned into an order).</summary>
    private OrderRec PlaceOrder(Account account, (string Code, int Quantity) line, params (string Code, int Quantity)[] more) =>
        PlaceOrder(account, [line, .. more], "OrderDelivery");

    /// <summary>
    /// Single-line overload that lets a test choose the order type.
    /// </summary>
    private OrderRec PlaceOrder(Account account, (string Code, int Quantity) line, string orderType) =>
        PlaceOrder(account, [line], orderType);

    /// <summary>
    /// Creates a cart with a new id and adds each line with add: true. PlaceOrder must return null
    /// here, so a refused placement fails the test at this point. Picking orders get a pickup time
    /// of tomorrow at 10:00 and no address; delivery orders get an address and no time.
    /// </summary>
    private OrderRec PlaceOrder(Account account, (string Code, int Quantity)[] lines, string orderType)
    {
        lock (Api.Store.Gate)
        {
            var order = Api.Store.Cart(Guid.NewGuid().ToString("N"), account.Id, account.BusinessId);
            foreach (var (code, quantity) in lines)
                Api.Store.UpsertLine(order, Api.Store.Product(code), quantity, null, null, add: true);
            Assert.Null(Api.Store.PlaceOrder(order, orderType, "CashOnDelivery", orderType == "OrderPicking" ? DateTime.Now.Date.AddDays(1).AddHours(10) : null,
                null, orderType == "OrderPicking" ? null : "Calle 10 # 20-30, Bogotá"));
            return order;
        }
    }

    private List<UserInboxModel> Inbox(Account account)
    {
        // Reads the account's inbox messages under the gate.
        lock (Api.Store.Gate) return Api.Store.Inbox.Where(i => i.UserId == account.Id).Select(i => i.Message).ToList();
    }

    /// <summary>
    /// Moves the order to the given status code through the fixture's HTTP route.
    /// </summary>
    private Task PostStatus(OrderRec order, string code) => Post($"stub/orders/{order.Head.OrderId}/status?code={code}");

    private async Task Post(string path)
    {
        // Posts with an empty body using a new client that is disposed afterwards; a status that
        // is not a success fails the test.
        using var client = new HttpClient { BaseAddress = Api.BaseAddress };
        (await client.PostAsync(path, null)).EnsureSuccessStatusCode();
    }
}

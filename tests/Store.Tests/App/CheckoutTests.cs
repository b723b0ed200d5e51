/*
 * Runs checkouts end to end through the rendered app against the StoreApi server, signed in as the
 * demo customer. Each test fills the cart through ICart, waits until the server's order holds
 * every line, and opens /Checkout. It then picks an address or a pickup time and a payment method
 * (cash, bank transfer with a voucher, points, wallet or card), clicks the pay button, and checks
 * both the page and the server's order, points and wallet balances. The class's tests share one
 * server, so helpers clear the customer's leftover cart lines and add the saved card only once.
 * CardPaymentTests follows the card path: it reads the calls the page made to mcCheckout, posts
 * the token to the billing endpoint and passes the answer to the page's Error callback.
 */
using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using SharedUI.JsInterop.Checkout;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Checkout;
using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>The checkout's jobs through the app's own pages and services over StoreApi, signed in as the demo customer.</summary>
public class CheckoutTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public CheckoutTests(StoreAppFixture api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    /// <summary>
    /// Looked up on the server by the demo email each time it is read, so balances read through it
    /// are current.
    /// </summary>
    private StoreApi.Account Customer => Api.Store.FindAccount(StoreAppFixture.DemoEmail);

    private StoreApi.OrderRec ServerOrder(string orderId) => Api.Store.Orders[orderId];

    /// <summary>Signs in, fills the cart through the app and opens /Checkout; returns the page and the cart's id.</summary>
    private async Task<(IRenderedComponent<WebApp.App> App, string OrderId)> CheckoutWith(params string[] productCodes)
    {
        // The class's tests share one server: a cart another test left filled would be taken up at sign-in.
        foreach (var cart in Api.Store.Orders.Values.Where(o => o.IsCart && o.Head.UserId == Customer.Id))
            cart.Lines.Clear();
        // The leftover lines are cleared before signing in, because sign-in takes up the
        // customer's existing cart.
        await SignInAsync();
        return await OpenCheckoutWith(productCodes);
    }

    private async Task<(IRenderedComponent<WebApp.App> App, string OrderId)> OpenCheckoutWith(params string[] productCodes)
    {
        // Captured before paying: once an order completes the app moves to a new cart id, and this
        // id is the one the assertions must follow.
        var orderId = Get<IInfoUser>().OrderId;
        foreach (var code in productCodes)
        {
            Get<ICart>().AddToCart(code, 1, "PRODUCT");
            await Eventually(() => ServerOrder(orderId).Lines.Any(l => l.IdReference == code));
        }

        var app = await RenderAppAsync("/Checkout");
        // Waits for the pay button's label, so each test starts on a checkout page that has
        // rendered.
        app.WaitForAssertion(() => Assert.Contains("Ir a pagar", PayButton(app).TextContent), Wait);
        return (app, orderId);
    }

    /// <summary>The customer's saved card (the server's data), which points and wallet go with.</summary>
    private string SavedCard()
    {
        // The id is both the masked number and the input's id on the page. The existence check
        // keeps the shared server from getting the same card twice.
        const string id = "************1111";
        if (!Api.Store.Cards.Any(c => c.CreditCardId == id))
        {
            Api.Store.Cards.Add(new CreditCardModel
            {
                CreditCardId = id, UserId = Customer.Id, BusinessId = Customer.BusinessId, CreditCardType = "Visa", NameOnCard = "Ana Gomez",
                CreditCard = new CreditCardData { CCNumber = id, CCExpMonth = "12", CCExpYear = "2030", CCCVV = string.Empty },
            });
        }

        return id;
    }

    private static AngleSharp.Dom.IElement PayButton(IRenderedComponent<WebApp.App> app) => app.Find(".checkout-detail button.mc-btn-primary");

    /// <summary>
    /// All whitespace is removed, including line breaks between label and amount, so "Envío $3.50"
    /// is compared as "Envío$3.50".
    /// </summary>
    private static string Summary(IRenderedComponent<WebApp.App> app) => System.Text.RegularExpressions.Regex.Replace(app.Find(".checkout-detail").TextContent, @"\s+", string.Empty);

    private static async Task Eventually(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(30);
        while (!condition() && DateTime.UtcNow < until)
            await Task.Delay(50);
        Assert.True(condition());
    }

    /// <summary>
    /// A completed checkout navigates to /Checkout/Completed and shows the order number. On the
    /// server the order is no longer a cart and carries the payment type, and the app has moved on
    /// to a new cart id.
    /// </summary>
    private void AssertCompleted(IRenderedComponent<WebApp.App> app, string orderId, string paymentType)
    {
        app.WaitForAssertion(() => Assert.EndsWith("/Checkout/Completed", Get<NavigationManager>().Uri), Wait);
        app.WaitForAssertion(() => Assert.Contains("Orden no. " + orderId, app.Find(".checkout-message-wrap").TextContent), Wait);
        Assert.False(ServerOrder(orderId).IsCart);
        Assert.Equal(paymentType, ServerOrder(orderId).PaymentType);
        Assert.NotEqual(orderId, Get<IInfoUser>().OrderId);
    }

    /// <summary>
    /// Chooses bank transfer and one of the transfer settings' accounts. The selector keeps the settings from a feed's continuation,
    /// which in the browser's one thread goes on to render them; here it runs off the renderer, where its parent's re-render throws
    /// and TaskExtension.RunAsync calls it again with null. The settings the feed gives are put back and the page rendered again.
    /// </summary>
    private async Task ChooseTransferAccount(IRenderedComponent<WebApp.App> app, string id)
    {
        On(app, () => app.Find("#BankTransferPayment").Change("BankTransferPayment"));
        var selector = app.FindComponent<SharedUI.Pages.Checkout.SelectorTransferTypes>().Instance;
        var settings = await Get<ITransferSettingsFeed>().GetTransferSettings();
        // The pause lets the selector's own load finish, with its null, before the settings are
        // set below, so they are not overwritten.
        await Task.Delay(1000);
        // TransferTypeSetting is non-public, so it is set through reflection.
        typeof(SharedUI.Pages.Checkout.SelectorTransferTypes).GetProperty("TransferTypeSetting", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(selector, settings);
        // A change to the comments box makes the page render again, now with the restored
        // settings, so the account's input exists for the next step.
        On(app, () => app.Find("textarea.mc-input").Change(string.Empty));
        On(app, () => app.Find("#" + id).Change(id));
    }

    private static DateTime PickupTomorrowAtTen(IRenderedComponent<WebApp.App> app)
    {
        // Tomorrow, moved to Monday when it falls on a Sunday. From a Saturday, for example, the
        // pickup day becomes the following Monday.
        var day = DateTime.Today.AddDays(1);
        if (day.DayOfWeek == DayOfWeek.Sunday)
            day = day.AddDays(1);
        PickupAtTen(app, day);
        return day;
    }

    private static void PickupAtTen(IRenderedComponent<WebApp.App> app, DateTime day)
    {
        // Choosing pickup renders the date and time fields, hence the wait for #delivery-date
        // before filling them.
        On(app, () => app.Find("#OrderPicking").Change("OrderPicking"));
        app.WaitForElement("#delivery-date", Wait);
        On(app, () => app.Find("#delivery-date").Change(day.ToString("yyyy-MM-dd")));
        On(app, () => app.Find("#delivery-time").Change("10:00:00"));
    }

    /// <summary>Ticks the checkbox of the checkout section that holds the text, once the section is shown.</summary>
    private static void Tick(IRenderedComponent<WebApp.App> app, string section)
    {
        // A local function, so each call queries the page again and finds the section as it is
        // after any re-render. Single makes the wait go on until exactly one section holds the
        // text.
        AngleSharp.Dom.IElement Section() => app.FindAll(".section-checkout").Single(s => s.TextContent.Contains(section));
        app.WaitForAssertion(() => Section(), Wait);
        On(app, () => Section().QuerySelector("input[type=checkbox]").Change(true));
    }

    [Fact]
    public async Task Cash_on_delivery_to_the_default_address_ends_on_the_completed_page_with_the_order_among_the_users_orders_and_an_empty_cart()
    {
        var (app, orderId) = await CheckoutWith("P005", "P001");
        Assert.Contains("Calle 10 # 20-30", app.Find(".checkout-selected-address").TextContent);
        // Delivery to the default Bogotá address costs 3.50.
        app.WaitForAssertion(() => Assert.Contains("Envío$3.50", Summary(app)), Wait);

        On(app, () => app.Find("#CashOnDelivery").Change("CashOnDelivery"));
        On(app, () => app.Find("textarea.mc-input").Change("Tocar el timbre"));
        On(app, () => PayButton(app).Click());

        AssertCompleted(app, orderId, "CashOnDelivery");
        // The comment typed on the page, the shipping amount, the user's order list and the new,
        // empty cart are all checked after placing the order.
        Assert.Equal("Tocar el timbre", ServerOrder(orderId).Head.Comments);
        Assert.Equal(3.5m, ServerOrder(orderId).Head.ShippingAmount);
        Assert.Contains(await Get<IOrderFeed>().GetUserOrder(), o => o.OrderId == orderId);
        Assert.Equal(0, (await Get<ICart>().GetOrderHeaderAsync()).ItemCount);
    }

    [Fact]
    public async Task Pickup_at_an_open_hour_of_the_calendar_places_the_order_for_that_time_without_shipping()
    {
        var (app, orderId) = await CheckoutWith("P006");
        var day = PickupTomorrowAtTen(app);
        app.WaitForAssertion(() => Assert.Contains("Envío$0.00", Summary(app)), Wait);

        On(app, () => app.Find("#CashOnDelivery").Change("CashOnDelivery"));
        On(app, () => PayButton(app).Click());

        AssertCompleted(app, orderId, "CashOnDelivery");
        Assert.Equal("OrderPicking", ServerOrder(orderId).Head.OrderType);
        // The stored pickup time is the chosen day plus the 10:00 time set on the page.
        Assert.Equal(day.AddHours(10), ServerOrder(orderId).PickupDateTime);
        Assert.Equal(0m, ServerOrder(orderId).Head.ShippingAmount);
    }

    [Fact]
    public async Task Pickup_at_an_hour_the_calendar_has_closed_is_refused()
    {
        var (app, orderId) = await CheckoutWith("P006");
        // 7 − DayOfWeek lands on the next Sunday. From a Wednesday (3) that is 4 days ahead; on a
        // Sunday (0) it is 7 days ahead. The pickup test above skips Sundays for this reason.
        PickupAtTen(app, DateTime.Today.AddDays(7 - (int)DateTime.Today.DayOfWeek));

        On(app, () => app.Find("#CashOnDelivery").Change("CashOnDelivery"));
        On(app, () => PayButton(app).Click());

        // The refusal shows in the section's error, and the order stays a cart on /Checkout.
        app.WaitForAssertion(() => Assert.Contains("Selecciona una fecha", app.Find(".section-checkout .error").TextContent), Wait);
        Assert.True(ServerOrder(orderId).IsCart);
        Assert.EndsWith("/Checkout", Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task Bank_transfer_with_an_uploaded_voucher_places_the_order()
    {
        var (app, orderId) = await CheckoutWith("P007");

        await ChooseTransferAccount(app, "BANK-AHORROS");
        // The file name shows in the upload area once the page has taken the file.
        app.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 }, "voucher.png", contentType: "image/png"));
        app.WaitForAssertion(() => Assert.Contains("voucher.png", app.Find(".screenshort-content").TextContent), Wait);
        await Task.Delay(500);
        app.WaitForAssertion(() => Assert.Contains("Ir a pagar", PayButton(app).TextContent), Wait);
        On(app, () => PayButton(app).Click());

        AssertCompleted(app, orderId, "BankTransferPayment");
        // The chosen account and the uploaded voucher's stored path are kept as order properties.
        Assert.Equal("BANK-AHORROS", ServerOrder(orderId).Properties["TransferTypeId"]);
        Assert.StartsWith("vouchers/", ServerOrder(orderId).Properties["TransferVerificationValue"]);
    }

    [Fact]
    public async Task A_bank_transfer_without_a_voucher_is_not_sent()
    {
        var (app, orderId) = await CheckoutWith("P007");

        await ChooseTransferAccount(app, "BANK-AHORROS");
        On(app, () => PayButton(app).Click());

        // Without a voucher the page shows an error starting with "* " and sends nothing: the
        // order is still a cart.
        app.WaitForAssertion(() => Assert.Contains("* ", app.Find(".error").TextContent), Wait);
        Assert.EndsWith("/Checkout", Get<NavigationManager>().Uri);
        Assert.True(ServerOrder(orderId).IsCart);
    }

    [Fact]
    public async Task Points_that_cover_a_pickup_order_pay_for_it()
    {
        // Points are added on the server before checkout, and the balance is read so the decrease
        // can be checked after paying.
        Api.Store.AddPoints(Customer, 200, "TEST", "Puntos de prueba");
        var points = Api.Store.PointsBalance(Customer.Id);
        var card = SavedCard();
        var (app, orderId) = await CheckoutWith("P008");
        PickupTomorrowAtTen(app);
        app.WaitForAssertion(() => Assert.Contains("Envío$0.00", Summary(app)), Wait);

        // Points go with a card payment: the card is chosen, the points then cover everything.
        On(app, () => app.Find($"input[id='{card}']").Change(card));
        Tick(app, "Redimir puntos");
        // The checkbox is ticked only after the card is chosen. For a pickup order with no
        // shipping the points then bring the total to 0.00.
        app.WaitForAssertion(() => Assert.Contains("Total$0.00", Summary(app)), Wait);
        On(app, () => PayButton(app).Click());

        app.WaitForAssertion(() => Assert.EndsWith("/Checkout/Completed", Get<NavigationManager>().Uri), Wait);
        Assert.False(ServerOrder(orderId).IsCart);
        Assert.Equal(0m, ServerOrder(orderId).Head.ShippingAmount);
        // Points paid the whole pickup order, 2.90.
        Assert.Equal(2.9m, ServerOrder(orderId).Head.PointsAmountRedeem);
        Assert.True(Api.Store.PointsBalance(Customer.Id) < points);
    }

    [Fact]
    public async Task The_wallet_balance_pays_for_an_order_it_covers()
    {
        // The sign-in comes first because the gift code is redeemed into the signed-in user's
        // wallet. OpenCheckoutWith is used so the checkout does not sign in a second time.
        await SignInAsync();
        Assert.True((await Get<IWalletFeed>().SetCodeRedeemUser("REGALO50")).Success);
        var balance = Customer.WalletBalance;
        var card = SavedCard();
        var (app, orderId) = await OpenCheckoutWith("P003");

        On(app, () => app.Find($"input[id='{card}']").Change(card));
        Tick(app, "Billetera virtual");
        app.WaitForAssertion(() => Assert.Contains("Total$0.00", Summary(app)), Wait);
        On(app, () => PayButton(app).Click());

        app.WaitForAssertion(() => Assert.EndsWith("/Checkout/Completed", Get<NavigationManager>().Uri), Wait);
        Assert.False(ServerOrder(orderId).IsCart);
        // P003 at 6.90 plus 3.50 shipping gives 10.40, all taken from the wallet.
        Assert.Equal(6.9m + 3.5m, ServerOrder(orderId).Head.WalletAmountRedeem);
        Assert.Equal(balance - 10.4m, Customer.WalletBalance);
    }

    [Fact]
    public async Task A_delivery_address_chosen_at_checkout_address_is_the_one_checkout_ships_to_at_its_routes_fare()
    {
        var home = Api.Store.Addresses.First(a => a.UserId == Customer.Id);
        // A second address, in Medellín, whose route costs more than the default address's Bogotá
        // route.
        Api.Store.Addresses.Add(new UserAddressModel
        {
            AddressId = "office-medellin", UserId = Customer.Id, BussinesId = home.BussinesId, AddressName = "Oficina", FirstName = "Ana", LastName = "Gómez",
            AddressLine1 = "Carrera 43A # 1-50", Country = "Colombia", StateDepartment = "Antioquia", TownCity = "Medellín", Phone = home.Phone,
        });
        var (app, _) = await CheckoutWith("P006");
        app.WaitForAssertion(() => Assert.Contains("Envío$3.50", Summary(app)), Wait);

        Assert.Equal("/Checkout/Address", app.Find("a.checkout-selected-address").GetAttribute("href"));
        Get<NavigationManager>().NavigateTo("/Checkout/Address");
        app.WaitForAssertion(() => Assert.Equal(2, app.FindAll(".address-description").Count), Wait);
        On(app, () => app.FindAll(".address-description").Single(a => a.TextContent.Contains("Carrera 43A")).Click());
        // The button confirms the chosen address and returns to the checkout at "/checkout" in
        // lower case, which is the case the next assertion checks.
        On(app, () => app.Find("button.mc-btn-outline.btn-expand-rounded").Click());

        app.WaitForAssertion(() => Assert.EndsWith("/checkout", Get<NavigationManager>().Uri), Wait);
        app.WaitForAssertion(() => Assert.Contains("Carrera 43A # 1-50", app.Find(".checkout-selected-address").TextContent), Wait);
        // The route's fare follows the new address: 5.00 instead of 3.50. ICheckoutData now holds
        // the new address.
        app.WaitForAssertion(() => Assert.Contains("Envío$5.00", Summary(app)), Wait);
        Assert.Equal("office-medellin", Get<ICheckoutData>().Address.AddressId);
    }

    [Fact]
    public async Task The_summary_adds_the_routes_shipping_and_takes_off_discounts_and_points()
    {
        Api.Store.AddPoints(Customer, 20, "TEST", "Puntos de prueba");
        var (app, _) = await CheckoutWith("P005");
        // Read after sign-in and checkout, so any points left by other tests on the shared server
        // are counted.
        var remaining = Api.Store.PointsBalance(Customer.Id);
        // Huevos: 9.80 less 10% = 8.82, shipping to Bogotá 3.50.
        app.WaitForAssertion(() => Assert.Contains("Total$12.32", Summary(app)), Wait);

        Tick(app, "Redimir puntos");

        // Each point is worth 0.05 and the amount can't exceed the 12.32 total. With 20 points: 20
        // × 0.05 = 1.00, the total becomes 11.32 and the line reads "Puntos(20puntos)$-1.00". With
        // 300 points the amount is capped at 12.32, which is shown as 246 points.
        var points = Math.Min(Math.Round(remaining * 0.05m, 2), 12.32m);
        app.WaitForAssertion(() => Assert.Contains("Total$" + (12.32m - points).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), Summary(app)), Wait);
        Assert.Contains("Puntos(" + (int)(points / 0.05m) + "puntos)$-" + points.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture), Summary(app));
    }

    [Fact]
    public async Task Shipping_is_free_from_the_routes_threshold()
    {
        var (app, _) = await CheckoutWith("P012", "P002");

        // 35.00 + 22.00 is past Bogotá's 50.00: its 3.50 comes back as the shipping discount.
        app.WaitForAssertion(() => Assert.Contains("Descuentodeenvío$-3.50", Summary(app)), Wait);
        Assert.Contains("Envío$3.50", Summary(app));
    }
}

/// <summary>A card payment goes through the payment token and the billing stand-in, which answers unpaid.</summary>
public class CardPaymentTests : StoreAppTest, IClassFixture<StoreAppFixture>
{
    public CardPaymentTests(StoreAppFixture api) : base(api) { }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(30);

    [Fact]
    public async Task A_card_payment_ends_with_the_unpaid_message_and_the_cart_kept()
    {
        // The card is added on the server after sign-in, so it belongs to the signed-in customer's
        // account.
        await SignInAsync();
        var customer = Api.Store.FindAccount(StoreAppFixture.DemoEmail);
        Api.Store.Cards.Add(new CreditCardModel
        {
            CreditCardId = "************1111", UserId = customer.Id, BusinessId = customer.BusinessId, CreditCardType = "Visa", NameOnCard = "Ana Gomez",
            CreditCard = new CreditCardData { CCNumber = "************1111", CCExpMonth = "12", CCExpYear = "2030", CCCVV = string.Empty },
        });
        var orderId = Get<IInfoUser>().OrderId;
        Get<ICart>().AddToCart("P011", 1, "PRODUCT");
        // Waits for the line to reach the server before the checkout is rendered.
        var until = DateTime.UtcNow.AddSeconds(30);
        while (Api.Store.Orders[orderId].Lines.Count == 0 && DateTime.UtcNow < until)
            await Task.Delay(50);
        var app = await RenderAppAsync("/Checkout");
        // The card's input appears once the saved cards have loaded.
        app.WaitForAssertion(() => app.Find("input[id='************1111']"), Wait);

        app.WaitForAssertion(() => Assert.Contains("Ir a pagar", app.Find(".checkout-detail button.mc-btn-primary").TextContent), Wait);
        On(app, () => app.Find("input[id='************1111']").Change("************1111"));
        On(app, () => app.Find(".checkout-detail button.mc-btn-primary").Click());

        // The page's payment script (mcCheckout): the prepared payment's token goes to the billing service, whose answer goes back to onError.
        app.WaitForAssertion(() => Assert.NotEmpty(JSInterop.Invocations["mcCheckout.pay"]), Wait);
        // The first argument the page passed to mcCheckout.pay is the prepared payment, whose
        // token the billing call needs.
        var prepared = (PrepareCheckoutResult)JSInterop.Invocations["mcCheckout.pay"].Single().Arguments[0];
        Assert.False(string.IsNullOrEmpty(prepared.Token));
        using var browser = new HttpClient { BaseAddress = Api.BaseAddress };
        // Posts the token to the billing endpoint under Api's base address and reads its JSON
        // answer.
        var answer = await (await browser.PostAsJsonAsync("stub/billing/pay", new { token = prepared.Token })).Content.ReadFromJsonAsync<JsonElement>();
        // The .NET object reference from the latest mcCheckout.initialize call. Calling Error on
        // it through the dispatcher does what the script would do with the billing answer.
        var script = (DotNetObjectReference<JsInteropCheckout>)JSInterop.Invocations["mcCheckout.initialize"].Last().Arguments[0];
        await app.InvokeAsync(() => script.Value.Error(new MessageResponse { SuccessPayment = false, ResponseMessage = answer.GetProperty("Message").GetString() }));

        // The page shows the rejection and stays on /Checkout. The server keeps the order as a
        // cart with PaymentStatus "TransactionFail".
        app.WaitForAssertion(() => Assert.Contains("El pago fue rechazado por el banco.", app.Find(".checkout-message-error-message").TextContent), Wait);
        Assert.Contains("No se pudo completar la compra", app.Find(".checkout-message-wrap").TextContent);
        Assert.EndsWith("/Checkout", Get<NavigationManager>().Uri);
        Assert.True(Api.Store.Orders[orderId].IsCart);
        Assert.Equal("TransactionFail", Api.Store.Orders[orderId].Head.PaymentStatus);
    }
}

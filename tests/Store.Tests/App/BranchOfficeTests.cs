using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;

namespace Store.Tests.App;

/// <summary>The stand-in in branch-office mode: its second seeded business (two offices, BO-NORTE and BO-CENTRO).</summary>
public class BranchOfficeFixture : StoreAppFixture
{
    public BranchOfficeFixture() : base(("StoreApi:DefaultBusinessId", "TELVOFEN-SEDES")) { }
}

/// <summary>Branch-office mode (service type and office, opening hours, cart per office) through the app's own services over StoreApi.</summary>
public class BranchOfficeTests : StoreAppTest, IClassFixture<BranchOfficeFixture>
{
    public BranchOfficeTests(BranchOfficeFixture api) : base(api) { }

    private static async Task Eventually(Func<bool> condition)
    {
        var until = DateTime.UtcNow.AddSeconds(15);
        while (!condition() && DateTime.UtcNow < until)
            await Task.Delay(50);
        Assert.True(condition());
    }

    // ----- The jobs -----

    [Fact]
    public async Task Pickup_takes_the_default_office_and_the_cart_line_is_added_at_that_office()
    {
        await StartAsync();
        await PickUp();

        var settings = Get<IBranchOfficeSettings>();
        Assert.True(settings.IsPickup);
        Assert.Equal("BO-NORTE", settings.BranchOffice?.BrachOfficeId);

        await AddToCart("P001");
        Assert.Equal("BO-NORTE", Api.Store.Orders[Get<IInfoUser>().OrderId].Head.BranchOfficeId);
    }

    [Fact]
    public async Task A_signed_in_customer_picks_up_at_the_office_saved_for_them()
    {
        await SignInAsync();
        await PickUp();

        // Ana's account keeps Sede Centro; a visitor gets the default, Sede Norte.
        Assert.Equal("BO-CENTRO", Get<IBranchOfficeSettings>().BranchOffice?.BrachOfficeId);
    }

    [Fact]
    public async Task A_product_page_opened_first_shows_the_price_and_stock_of_the_office()
    {
        // As in a browser, the office is set once the secondary scripts are loaded, after the page has asked for its product.
        Browser.SecondaryScriptsLoadTime = TimeSpan.FromSeconds(2);
        var app = await RenderAppAsync("/Product/Detail/P004");

        // Sede Norte, the default pickup office, sells P004 at 7.90 and holds 6; the general list has it at 7.40, sold out.
        app.WaitForAssertion(() => Assert.Equal("$ 7.9", app.FindAll("label.product-price")[0].TextContent), TimeSpan.FromSeconds(60));
        Assert.Contains("En existencia", app.Find(".product-detail").TextContent);
    }

    [Fact]
    public async Task The_category_page_filters_and_prices_the_products_at_the_office()
    {
        await StartAsync();
        var app = await RenderAppAsync("/Catalog/Category/Catalog/CAFE-MOLIDO/ALLBRANDS/7.5/8/0/1");

        // Only Sede Norte's own price of P004 (7.90; 7.40 in general) falls in the range.
        await ScrollUntil(app, names => Assert.Equal(["Café molido Descafeinado 250 g"], names));
        Assert.Contains("$ 7.9", app.Find(".grid-product-responsive").TextContent);
    }

    [Fact]
    public async Task The_cart_warns_while_the_office_is_closed()
    {
        var hours = Api.Store.Seed.OpeningHours;
        Api.Store.Seed.OpeningHours = [];
        try
        {
            await StartAsync();
            await AddToCart("P004");
            var app = await RenderAppAsync("/Cart");

            app.WaitForAssertion(() => Assert.Equal("La sucursal está fuera de su horario de atención.", app.Find(".warning-branch-office-hour label").TextContent), TimeSpan.FromSeconds(60));
        }
        finally
        {
            Api.Store.Seed.OpeningHours = hours;
        }
    }

    // ----- The rules -----

    [Fact]
    public async Task Delivery_takes_the_office_whose_area_holds_the_chosen_address()
    {
        await DeliverToAnAddressInCentroArea();

        Assert.False(Get<IBranchOfficeSettings>().IsPickup);
        Assert.Equal("BO-CENTRO", Get<IBranchOfficeSettings>().BranchOffice?.BrachOfficeId);
    }

    [Fact]
    public async Task The_checkout_ships_a_delivery_cart_at_its_office_fare()
    {
        await DeliverToAnAddressInCentroArea();
        await AddToCart("P001");

        // Sede Centro delivers at 2.50; the Bogotá route alone would charge 3.50.
        Assert.Equal(2.5m, (await Get<ICart>().GetShippingInformationModel(Get<IInfoUser>().OrderId, "R-BOG")).ShippingAmount);
    }

    [Fact]
    public async Task The_shipping_policy_waives_the_office_fare_from_the_free_shipping_threshold()
    {
        await DeliverToAnAddressInCentroArea();

        // Sede Centro delivers at 2.50; from 50 the policy discounts the whole fare.
        var small = new OrderModel { SubTotal = 10 };
        await Get<IOrderFeed>().SetShippingAmount(small);
        Assert.Equal(2.5m, small.ShippingAmount);
        var large = new OrderModel { SubTotal = 60 };
        await Get<IOrderFeed>().SetShippingAmount(large);
        Assert.Equal(0m, large.ShippingAmount);
    }

    [Fact]
    public async Task Without_an_answer_from_the_shipping_policy_the_office_fare_is_charged_in_full()
    {
        FailRequestsTo("api/BranchOfficeCart/ZenleZoPolicyDiscount");
        await DeliverToAnAddressInCentroArea();

        var large = new OrderModel { SubTotal = 60 };
        await Get<IOrderFeed>().SetShippingAmount(large);

        Assert.Equal(2.5m, large.ShippingAmount);
    }

    [Fact]
    public async Task A_cart_moved_to_another_office_takes_its_prices_and_stock()
    {
        await StartAsync();
        await PickUp();
        await AddToCart("P001");
        await AddToCart("P004");

        // Ana keeps Sede Centro, which sells P001 at 11.90 (12.50 at Sede Norte) and holds none of P004.
        await SignInAsync();
        await PickUp();
        Get<ICart>().GetOrderHeader();

        var cart = Api.Store.Orders[Get<IInfoUser>().OrderId];
        await Eventually(() => cart.Head.BranchOfficeId == "BO-CENTRO");
        Assert.Equal(11.9m, Assert.Single(cart.Lines).UnitPriceAmount);
    }

    [Fact]
    public async Task Availability_follows_the_opening_hours()
    {
        await StartAsync();
        var feed = await PickUp();
        var monday = DateTime.Today.AddDays(((int)DayOfWeek.Monday - (int)DateTime.Today.DayOfWeek + 7) % 7 + 7);

        Assert.True((await feed.ValidateAvailability(monday.AddHours(10))).Success);
        var closed = await feed.ValidateAvailability(monday.AddHours(3));
        Assert.False(closed.Success);
        Assert.Equal("OUTOFHOURS", closed.Data);
    }

    [Fact]
    public async Task A_quantity_beyond_the_office_stock_is_refused()
    {
        await StartAsync();
        await PickUp();
        await AddToCart("P004");
        var line = Api.Store.Orders[Get<IInfoUser>().OrderId].Lines.Single(l => l.IdReference == "P004");

        // Sede Norte holds 6 of P004.
        Assert.False(await Get<ICartFeed>().UpdateQuantity(new OrdersDetailModel { OrderId = Get<IInfoUser>().OrderId, GroupItemID = line.GroupItemID, IdReference = "P004", ProductType = "PRODUCT", Quantity = 7 }));
        Assert.True(await Get<ICartFeed>().UpdateQuantity(new OrdersDetailModel { OrderId = Get<IInfoUser>().OrderId, GroupItemID = line.GroupItemID, IdReference = "P004", ProductType = "PRODUCT", Quantity = 6 }));
    }

    /// <summary>Chooses pickup, as SaveServiceType's callers would, and lets the app set its office.</summary>
    private async Task<IBranchOfficeFeed> PickUp()
    {
        var feed = Get<IBranchOfficeFeed>();
        feed.SaveServiceType("OrderPicking");
        await feed.SetServiceAndBranchOffice();
        return feed;
    }

    /// <summary>Adds one of the product through the app's cart and waits until the server's cart holds it.</summary>
    private async Task AddToCart(string code)
    {
        Get<ICart>().AddToCart(code, 1, "PRODUCT");
        await Eventually(() => Api.Store.Orders.TryGetValue(Get<IInfoUser>().OrderId, out var o) && o.Lines.Any(l => l.IdReference == code));
    }

    /// <summary>Signs in and chooses delivery to an address inside Sede Centro's area.</summary>
    private async Task DeliverToAnAddressInCentroArea()
    {
        await SignInAsync();
        var feed = Get<IBranchOfficeFeed>();
        feed.SaveServiceType("OrderDelivery");
        feed.SaveSelectedAddress(new UserAddressModel { AddressId = "centro", Latitude = 4.6000m, Longitude = -74.0760m });
        await feed.SetServiceAndBranchOffice();
    }
}

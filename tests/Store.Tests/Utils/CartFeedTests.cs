/*
 * Runs the real CartFeed against a fake HTTP backend whose route handlers keep a quantity per
 * product code. The header and detail routes therefore answer with totals derived from what was
 * posted. The constructor registers the routes, resolves the cart and queues every item-count and
 * header event, and the tests poll those queues with Eventually.True because the cart's work
 * finishes after the calls return. Covered paths are: an add, an upsert sent as a product-card
 * message, the fan-out of header and detail to card messages, line and coupon changes answered
 * true or false, and the switch to the branch office cart.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Store.Tests.Fakes;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Cart;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Services;

namespace Store.Tests.Utils;

/// <summary>CartFeed online, against a fake backend that keeps cart lines and answers the routes CartFeed calls.</summary>
[Collection("Sync")]
public class CartFeedTests : IDisposable
{
    /// <summary>
    /// This is the unit price for every line: the header SubTotal is the total quantity times 3, so
    /// 2 eggs give 6.
    /// </summary>
    private const decimal Price = 3;
    private readonly TestStore _store = new();
    /// <summary>
    /// The fake handlers write these collections while the test thread reads them, hence the
    /// concurrent types.
    /// </summary>
    private readonly ConcurrentDictionary<string, decimal> _lines = new();
    private readonly ConcurrentQueue<int> _counts = new();
    private readonly ConcurrentQueue<OrderModel> _headers = new();
    private readonly ICartFeed _cart;

    public CartFeedTests()
    {
        // Insert and upsert both add their quantity to the line. The header counts the total
        // quantity, cast to int. The detail yields one PRODUCT line per code, with GroupItemID set
        // to "g-" plus the code.
        _store.Server
            .On("POST api/Cart/InsertCartItem", r => Add(Body<ItemCartDTO>(r).ProductCode, Body<ItemCartDTO>(r).Quantity, true))
            .On("POST api/Cart/UpsertCartItem", r => Add(Body<UpsertCartItemDTO>(r).ProductCode, Body<UpsertCartItemDTO>(r).Quantity, true))
            .On("GET api/Order/OrderHeader", _ => FakeHttpHandler.Json(new OrderModel
            {
                OrderId = "order1", ItemCount = (int)_lines.Values.Sum(), SubTotal = _lines.Values.Sum() * Price
            }))
            .On("GET api/Order/OrderDetail", _ => FakeHttpHandler.Json(_lines.Select(l => new OrdersDetailModel
            {
                IdReference = l.Key, GroupItemID = "g-" + l.Key, ProductType = "PRODUCT", Quantity = l.Value, UnitPriceAmount = Price
            }).ToList()));
        _cart = _store.Get<ICartFeed>();
        // The constructor subscribes before any test step, so every event raised during a test
        // lands in these queues.
        _cart.UpdatedItemCount += (_, count) => _counts.Enqueue(count);
        _cart.OrderHeaderReady += (_, header) => _headers.Enqueue(header);
    }

    public void Dispose() => _store.Dispose();

    /// <summary>
    /// Deserializes a recorded request body as the DTO that the route carries; the handlers and the
    /// asserts both use it.
    /// </summary>
    private static T Body<T>(RecordedRequest request) => JsonSerializer.Deserialize<T>(request.Body);

    private HttpResponseMessage Add(string code, decimal quantity, object answer)
    {
        // AddOrUpdate adds to an existing line instead of replacing it: a line at 1 plus an upsert
        // of 3 ends at 4.
        _lines.AddOrUpdate(code, quantity, (_, had) => had + quantity);
        // The answer is the JSON body the cart reads back; for the insert route it is true, which
        // surfaces as OnInsertedItemCart(true).
        return FakeHttpHandler.Json(answer);
    }

    [Fact]
    public async Task An_added_product_is_posted_and_the_next_header_gives_the_new_count_and_totals()
    {
        var inserted = new ConcurrentQueue<bool>();
        _cart.OnInsertedItemCart += (_, ok) => inserted.Enqueue(ok);

        _cart.AddToCart("EGG12", 2, "PRODUCT", "no cracks");
        // The Assert after each Eventually.True repeats the condition, so the test still fails on
        // an assertion if the wait returns without it holding.
        await Eventually.True(() => inserted.Contains(true));
        Assert.Contains(true, inserted);
        _cart.GetItemCount(); // what 005 Cart does once the insert succeeded

        // Count 2 and SubTotal 6 both derive from the single posted line: 2 units at Price 3.
        await Eventually.True(() => _counts.Contains(2) && _headers.Any(h => h?.SubTotal == 6));
        var sent = Body<ItemCartDTO>(Assert.Single(_store.Server.To("POST api/Cart/InsertCartItem")));
        // The cart cookie sent is the order id that TestStore gives the user.
        Assert.Equal(("EGG12", 2m, "order1", "no cracks"), (sent.ProductCode, sent.Quantity, sent.CartCookie, sent.Comments));
        Assert.Contains(2, _counts);
        Assert.Contains(_headers, h => h?.SubTotal == 6);
        // The count is also written to storage under NavCartCount as a MiniCartDTO.
        await Eventually.True(() => _store.Storage.Items.GetValueOrDefault("NavCartCount") is MiniCartDTO { Count: 2 });
    }

    [Fact]
    public async Task An_upsert_from_a_product_card_posts_the_line_then_refreshes_the_count()
    {
        // One egg is already in the cart, so after the upsert of 3 milk the header count is 1 + 3
        // = 4.
        _lines["EGG12"] = 1;

        // The upsert is triggered by a message on "UpsertInCart", not by a direct call on the
        // cart.
        _store.Get<IMessagingCenter>().Send<object, ProductInCart>(this, "UpsertInCart",
            new ProductInCart { ProductCode = "MILK", ProductType = "PRODUCT", Quantity = 3 });

        await Eventually.True(() => _counts.Contains(4));
        // The posted quantity is the card's 3, not the cart total of 4.
        Assert.Equal(3, Body<UpsertCartItemDTO>(Assert.Single(_store.Server.To("POST api/Cart/UpsertCartItem"))).Quantity);
        Assert.Contains(4, _counts);
    }

    [Fact]
    public async Task The_header_and_detail_reach_the_count_listeners_and_the_product_cards()
    {
        _lines["EGG12"] = 2;
        var messages = _store.Get<IMessagingCenter>();
        var cards = new ConcurrentQueue<ProductInCart>();
        // The message key is the product code prefixed with "ProductInCart_", so only EGG12 card
        // messages are collected.
        messages.Subscribe<ProductInCart>(this, "ProductInCart_EGG12", (_, card) => cards.Enqueue(card), cachedMessage: false);

        // Only the header is asked for, yet the card message checked below carries detail fields,
        // so the header request also leads to the detail.
        _cart.GetOrderHeader();

        await Eventually.True(() => _counts.Contains(2) && !cards.IsEmpty);
        // "g-EGG12" appears only in the detail route's answer, so this proves the detail was read
        // and passed on to the card.
        Assert.Equal(("g-EGG12", 2), (cards.First().GroupItemId, cards.First().Quantity));
        messages.Send<object, string>(this, "CheckInCart", "EGG12"); // a card asking whether it is in the cart
        // The count is checked right after Send returns, so the cart answers CheckInCart
        // synchronously, adding a second card message.
        Assert.Equal(2, cards.Count);
    }

    [Theory]
    [InlineData("update", "POST api/Cart/UpdateCartItem", true)]
    [InlineData("update", "POST api/Cart/UpdateCartItem", false)]
    [InlineData("delete", "POST api/Cart/DeleteItem", true)]
    [InlineData("delete", "POST api/Cart/DeleteItem", false)]
    [InlineData("coupon", "POST api/Cart/InsertCoupon/order1/EGGS10/biz1", true)]
    [InlineData("coupon", "POST api/Cart/InsertCoupon/order1/EGGS10/biz1", false)]
    [InlineData("no coupon", "POST api/Cart/DeleteCoupon/order1", true)]
    [InlineData("no coupon", "POST api/Cart/DeleteCoupon/order1", false)]
    public async Task Line_and_coupon_changes_go_to_their_route_and_answer_what_the_server_says(string change, string route, bool success)
    {
        // The route answers with this row's success flag, so each case checks that the cart's
        // return value is the server's Success.
        _store.Server.On(route, _ => FakeHttpHandler.Json(new HttpResult { Success = success }));
        var line = new OrdersDetailModel { IdReference = "EGG12", GroupItemID = "g-EGG12", Quantity = 4 };

        var answer = change switch
        {
            "update" => await _cart.UpdateQuantity(line),
            "delete" => await _cart.DeleteProduct(line),
            "coupon" => await _cart.ApplyCoupoCode("EGGS10"),
            _ => await _cart.DeleteCoupon()
        };

        Assert.Equal(success, answer);
        var sent = Assert.Single(_store.Server.To(route));
        // Coupon changes are identified by the route path itself (order, coupon code, business
        // id), so the body check applies only to line changes.
        if (change is "update" or "delete")
        {
            // Update and delete both send an UpdateCartItemDTO keyed by the group item id, with
            // the line's quantity 4.
            Assert.Equal(("g-EGG12", 4m), (Body<UpdateCartItemDTO>(sent).GroupItemId, Body<UpdateCartItemDTO>(sent).Quantity));
        }
    }

    [Fact]
    public async Task With_a_branch_office_a_quantity_change_goes_to_the_branch_office_cart()
    {
        // The "BranchOffice" service flag and a selected branch office together send the change to
        // the branch office cart.
        _store.Business.Services = "BranchOffice";
        _store.Get<IBranchOfficeSettings>().BranchOffice = new BranchOfficeModel { BrachOfficeId = "bo1" };
        // This route answers a bare true, which UpdateQuantity returns.
        _store.Server.On("POST api/BranchOfficeCart/UpsertCartItem", _ => FakeHttpHandler.Json(true));

        Assert.True(await _cart.UpdateQuantity(new OrdersDetailModel { IdReference = "EGG12", GroupItemID = "g-EGG12", Quantity = 4, OrderId = "order1" }));

        var sent = Body<UpsertCartItemDTO>(Assert.Single(_store.Server.To("POST api/BranchOfficeCart/UpsertCartItem")));
        // The branch route is keyed by product code and branch office id rather than group item
        // id.
        Assert.Equal(("bo1", "EGG12", 4), (sent.BranchOfficeId, sent.ProductCode, sent.Quantity));
        Assert.Empty(_store.Server.To("POST api/Cart/UpdateCartItem"));
    }
}

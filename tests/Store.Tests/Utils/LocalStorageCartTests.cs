/*
 * Seeds fake storage with an order of 2 eggs at 3, its detail line and two stored products. It
 * then makes cart changes offline, expecting them queued under UpdatePendingItems while the stored
 * order, detail and nav count are recomputed locally. The last three tests go back online. They
 * check that the queue is posted once to UpdatePendingChanges and cleared on success, kept after a
 * refusal so the next attempt can post it, and not posted while CartSyncInProcess is set.
 */
using System.Text.Json;
using Store.Tests.Fakes;
using ProductInCart = TelvoFen.Components.Models.Product.ProductInCart;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;

namespace Store.Tests.Utils;

/// <summary>The offline queue of cart changes that LocalStorageCart keeps and CartFeed sends when the network is back.</summary>
[Collection("Sync")]
public class LocalStorageCartTests : IDisposable
{
    private readonly TestStore _store = new();
    private readonly ICartFeed _cart;

    public LocalStorageCartTests()
    {
        var items = _store.Storage.Items;
        // The stored order matches its detail: 2 units at 3 give 6.
        items["Order"] = new OrderModel { OrderId = "order1", ItemCount = 2, SubTotal = 6 };
        items["OrderDetail"] = new List<OrdersDetailModel> { Line("EGG12", 2) };
        // Only eggs collect tax: with a BusinessTax of 0.1, five eggs give a subtotal of 15 and a
        // tax of 1.5.
        items["Product-EGG12"] = new ProductModel { ProductCode = "EGG12", ProductName = "Eggs x12", Price = 3, Quantity = 10, CollectTax = true };
        // CollectTax is left false, so milk adds to the subtotal but not to the tax.
        items["Product-MILK"] = new ProductModel { ProductCode = "MILK", ProductName = "Milk", Price = 1.5m, Quantity = 10 };
        _cart = _store.Get<ICartFeed>();
    }

    public void Dispose() => _store.Dispose();

    private static OrdersDetailModel Line(string code, decimal quantity) =>
        new() { IdReference = code, GroupItemID = "g-" + code, ProductType = "PRODUCT", Quantity = quantity, UnitPriceAmount = 3 };

    /// <summary>
    /// Returns null when no queue is stored; the sync test reads null as a cleared queue.
    /// </summary>
    private List<UpdatePendingItems> Pending() => _store.Storage.Items.GetValueOrDefault("UpdatePendingItems") as List<UpdatePendingItems>;
    private OrderModel LocalOrder() => (OrderModel)_store.Storage.Items["Order"];
    private int NavCartCount() => ((MiniCartDTO)_store.Storage.Items["NavCartCount"]).Count;

    /// <summary>
    /// Goes offline first, since the cart only queues a change while the network is reported as
    /// down.
    /// </summary>
    private async Task QueueOfflineChange()
    {
        await _store.SetOnline(false);
        await _cart.UpdateQuantity(Line("EGG12", 5));
    }

    [Fact]
    public async Task Offline_a_quantity_change_is_queued_not_sent_and_the_local_cart_recounted()
    {
        await QueueOfflineChange();

        var queued = Assert.Single(Pending()).ItemCart;
        Assert.Equal(("EGG12", 5m, "g-EGG12"), (queued.ProductCode, queued.Quantity, queued.GroupItemId));
        // The new quantity replaces the old 2: 5 × 3 = 15 subtotal, 15 × 0.1 = 1.5 tax, item count
        // 5.
        Assert.Equal((15m, 1.5m, 5), (LocalOrder().SubTotal, LocalOrder().TaxAmount, LocalOrder().ItemCount));
        Assert.Equal(5, NavCartCount());
        // No HTTP request of any kind was made while offline.
        Assert.Empty(_store.Server.Requests);
    }

    [Fact]
    public async Task Offline_a_second_quantity_change_to_the_same_line_sets_it_as_the_first_did()
    {
        await QueueOfflineChange();

        await _cart.UpdateQuantity(Line("EGG12", 4));

        // The second change replaces the queued entry instead of adding one, and sets the quantity
        // to 4 rather than adding it to 5.
        Assert.Equal(4m, Assert.Single(Pending()).ItemCart.Quantity);
        Assert.Equal(4, LocalOrder().ItemCount);
    }

    [Fact]
    public async Task Offline_a_removed_line_is_queued_as_a_delete_and_leaves_the_local_cart()
    {
        await _store.SetOnline(false);

        // DeleteProduct reports success offline although nothing reached the server.
        Assert.True(await _cart.DeleteProduct(Line("EGG12", 2)));

        Assert.Equal(EnumCart.UpdateTypes.Delete, Assert.Single(Pending()).UpdateType);
        Assert.Empty((List<OrdersDetailModel>)_store.Storage.Items["OrderDetail"]);
        // With the detail emptied, the subtotal and the nav count both drop to zero.
        Assert.Equal((0m, 0), (LocalOrder().SubTotal, NavCartCount()));
    }

    [Fact]
    public async Task Offline_an_added_product_is_queued_priced_from_the_stored_product_and_counted()
    {
        var counts = new List<int>();
        _cart.UpdatedItemCount += (_, count) => counts.Add(count);
        await _store.SetOnline(false);

        // AddToCart returns nothing to await, so the test waits for the count event instead.
        _cart.AddToCart("MILK", 2, "PRODUCT", "");

        // 2 eggs already in the cart plus 2 milk gives a count of 4.
        await Eventually.True(() => counts.Contains(4));
        Assert.Equal(("MILK", 2m), (Pending().Last().ItemCart.ProductCode, Pending().Last().ItemCart.Quantity));
        Assert.Equal(9m, LocalOrder().SubTotal); // 2 eggs at 3 + 2 milk at 1.5
        Assert.Contains(4, counts);
    }

    [Fact]
    public async Task Offline_adding_a_product_already_in_the_cart_queues_the_line_with_both_quantities()
    {
        await _store.SetOnline(false);

        _cart.AddToCart("EGG12", 2, "PRODUCT", "");

        await Eventually.True(() => Pending()?.Count > 0);
        // An add sums with the existing line, 2 + 2 = 4, whereas UpdateQuantity sets the quantity.
        Assert.Equal(("EGG12", 4m), (Pending().Last().ItemCart.ProductCode, Pending().Last().ItemCart.Quantity));
    }

    [Fact]
    public async Task Offline_an_upsert_from_a_product_card_is_queued_with_the_card_s_quantity()
    {
        await _store.SetOnline(false);

        // A card upsert sets the line to the card's quantity, 3, not 2 + 3.
        _store.Get<IMessagingCenter>().Send<object, ProductInCart>(this, "UpsertInCart",
            new ProductInCart { ProductCode = "EGG12", GroupItemId = "g-EGG12", ProductType = "PRODUCT", Quantity = 3 });

        await Eventually.True(() => Pending()?.Count > 0);
        Assert.Equal(("EGG12", 3m), (Pending().Last().ItemCart.ProductCode, Pending().Last().ItemCart.Quantity));
        Assert.Equal(3, LocalOrder().ItemCount);
    }

    [Fact]
    public async Task Back_online_the_queue_is_sent_once_and_cleared_when_the_server_accepts_it()
    {
        // The route is registered before the network returns, because going online starts the
        // sync.
        _store.Server.On("POST api/Cart/UpdatePendingChanges", _ => FakeHttpHandler.Json(new HttpResult { Success = true }));
        await QueueOfflineChange();

        await _store.SetOnline(true);

        // On success the queue key is removed, and the cart then fetches the order header.
        await Eventually.True(() => Pending() == null && _store.Server.To("GET api/Order/OrderHeader").Count > 0);
        var sent = JsonSerializer.Deserialize<UpdatePendingItemsDTO>(Assert.Single(_store.Server.To("POST api/Cart/UpdatePendingChanges")).Body);
        // The post carries the order and user ids from TestStore and the single queued quantity,
        // 5.
        Assert.Equal(("order1", "u1", 5m), (sent.OrderId, sent.UserId, Assert.Single(sent.PendingItems).ItemCart.Quantity));
        Assert.Null(Pending());
        // The refresh puts the order id in the header path.
        Assert.NotEmpty(_store.Server.To("GET api/Order/OrderHeader/order1"));
    }

    [Fact]
    public async Task A_refused_sync_keeps_the_queue_and_allows_the_next_attempt()
    {
        // The server refuses the queued changes.
        _store.Server.On("POST api/Cart/UpdatePendingChanges", _ => FakeHttpHandler.Json(new HttpResult { Success = false }));
        await QueueOfflineChange();

        await _store.SetOnline(true);

        // The flag turning false marks the end of the attempt; `is false` does not match a missing
        // key.
        await Eventually.True(() => _store.Storage.Items.GetValueOrDefault("CartSyncInProcess") is false);
        Assert.Single(Pending());
        // A manual SyncCart posts the kept queue again, making two posts in all.
        await _cart.SyncCart();
        Assert.Equal(2, _store.Server.To("POST api/Cart/UpdatePendingChanges").Count);
    }

    [Fact]
    public async Task A_sync_already_in_process_is_not_started_again()
    {
        await QueueOfflineChange();
        // Setting the flag by hand looks to the cart like a sync already running.
        _store.Storage.Items["CartSyncInProcess"] = true;

        await _store.SetOnline(true);
        await _cart.SyncCart();

        // Neither the reconnect nor the explicit SyncCart posts anything while the flag is set.
        Assert.Empty(_store.Server.To("POST api/Cart/UpdatePendingChanges"));
    }
}

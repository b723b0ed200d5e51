/*
 * Declares cart operations that mix awaitable calls with void methods. GetOrderDetail,
 * GetOrderHeader and GetItemCount return nothing directly. The events carry the matching types:
 * order detail lines, the order header and an item count. GetOrderHeaderAsync is an awaitable
 * alternative for reading the header.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Cart;
using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Shared.Feed;

public interface ICartFeed
{
    event EventHandler<bool> OnInsertedItemCart;
    event EventHandler<List<OrdersDetailModel>> OrderDetailReady;
    event EventHandler<OrderModel> OrderHeaderReady;
    event EventHandler<int> UpdatedItemCount;
    /// <summary>
    /// json defaults to an empty string; the method returns void, so callers cannot await
    /// completion.
    /// </summary>
    void AddToCart(string productCode, decimal quantity, string productType, string comments, string json = "");
    Task<bool> ApplyCoupoCode(string couponCode);
    void ClearCartLocalStorage();
    void ClearLocalStorage();
    Task<bool> DeleteCoupon();
    Task<bool> DeleteProduct(OrdersDetailModel detail);
    /// <summary>
    /// Dispose is declared directly rather than through IDisposable, so a using statement on this
    /// interface will not call it.
    /// </summary>
    void Dispose();
    Task<CheckoutFieldModel> GetCheckoutFields();
    void GetItemCount();
    void GetOrderDetail();
    void GetOrderHeader();
    Task<OrderModel> GetOrderHeaderAsync();
    Task<ShippingInformationModel> GetShippingInformationModel(string orderId, string routeId);
    Task SaveNotes(string orderId, string notes);
    Task SyncCart();
    Task<bool> UpdateQuantity(OrdersDetailModel detail);
    void UpsertItem(UpsertItemModel item);
}

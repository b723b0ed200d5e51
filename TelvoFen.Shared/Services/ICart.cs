using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Services;

/// <summary>
/// Core service to manage the Shopping Cart
/// </summary>
public interface ICart
{
    List<OrdersDetailModel> OrderDetails { get; set; }

    /// <summary>
    /// Event when the order detail is ready
    /// </summary>
    event EventHandler<List<OrdersDetailModel>> OrderDetailReady;

    /// <summary>
    /// Event when the order header is ready
    /// </summary>
    event EventHandler<OrderModel> OrderHeaderReady;


    /// <summary>
    /// Event triggered when the cart item count is updated.
    /// </summary>
    event EventHandler<int> UpdatedItemCount;

    /// <summary>
    /// Adds to cart.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <param name="quantity">The quantity.</param>
    /// <param name="productType">Type of the product.</param>
    /// <param name="json">The json.</param>
    void AddToCart(string productCode, decimal quantity, string productType, string json = "");

    /// <summary>
    /// Adds the product to the current cart.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <param name="quantity">The quantity.</param>
    /// <param name="productType">Type of the product.</param>
    /// <param name="comments">The comments.</param>
    /// <param name="json">JSON string with all data related to a user in their device</param>
    void AddToCart(string productCode, decimal quantity, string productType, string comments, string json = "");

    Task<bool> ApplyCouponCode(string couponCode);

    /// <summary>
    /// Deletes the coupon from the cart.
    /// </summary>
    /// <returns></returns>
    Task<bool> DeleteCoupon();

    /// <summary>
    /// Deletes the product.
    /// </summary>
    /// <param name="detail">The detail.</param>
    Task<bool> DeleteProduct(OrdersDetailModel detail);

    /// <summary>
    /// Releases all resources used by this service.
    /// </summary>
    void Dispose();

    /// <summary>
    /// Gets the shopping cart's item count.
    /// </summary>
    void GetItemCount();

    /// <summary>
    /// Gets the shopping cart's detail.
    /// </summary>
    void GetOrderDetail();

    /// <summary>
    /// Gets the shopping cart's header.
    /// </summary>
    void GetOrderHeader();

    /// <summary>
    /// Gets the order.
    /// </summary>
    /// <returns></returns>
    Task<OrderModel> GetOrderHeaderAsync();

    /// <summary>
    /// Gets the shipping information model asynchronous.
    /// </summary>
    /// <param name="orderId">The order identifier.</param>
    /// <param name="routeId">The route identifier.</param>
    /// <returns></returns>
    Task<ShippingInformationModel> GetShippingInformationModel(string orderId, string routeId);

    /// <summary>
    /// Event for when the shopping cart's detail is ready.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="detail">The detail.</param>
    void OrderDetail_Ready(object sender, List<OrdersDetailModel> detail);

    /// <summary>
    /// Event for when the shopping cart's header is ready.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="order">The order.</param>
    void OrderHeader_Ready(object sender, OrderModel order);

    /// <summary>
    /// Syncs the cart.
    /// </summary>
    void SyncCart();

    /// <summary>
    /// Updates the quantity of the selected product.
    /// </summary>
    /// <param name="detail">The detail.</param>
    Task<bool> UpdateQuantity(OrdersDetailModel detail);

    /// <summary>
    /// Upserts to cart.
    /// </summary>
    /// <param name="item">The item.</param>
    void UpsertItem(UpsertItemModel item);
}

using TelvoFen.Shared.DTO.Cart;
using TelvoFen.Shared.DTO.DeliveryArea;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Orders;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Feed;

public interface IOrderFeed
{
    /// <summary>
    /// Event when order detail is ready
    /// </summary>
    event EventHandler<List<OrdersDetailModel>> OnOrderDetailReady;

    /// <summary>
    /// Event when order header is ready
    /// </summary>
    event EventHandler<OrderModel> OnOrderHeaderReady;

    /// <summary>
    /// Gets existing delivery route
    /// </summary>
    /// <returns>DeliveryRouteDTO</returns>
    Task<DeliveryRouteDTO> DeliveryRoute();

    /// <summary>
    /// Generate a new orderId
    /// </summary>
    /// <returns></returns>
    Task<string> GenerateOrderId();

    /// <summary>
    /// Gets all head status
    /// </summary>
    /// <returns>List<OrdersStatusModel></returns>
    Task<List<OrdersStatusModel>> GetAllStatus();

    /// <summary>
    /// Gets the delivery type name.
    /// </summary>
    /// <param name="orderType">Type of the order.</param>
    /// <returns>Delivery type name</returns>
    string GetDeliveryTypeName(string orderType);

    /// <summary>
    /// Gets the status information order.
    /// </summary>
    /// <param name="orderId">The order identifier.</param>
    /// <param name="orderType">Type of the order.</param>
    /// <returns>List<OrdersStatusModel></returns>
    Task<List<OrdersStatusModel>> GetInfoOrderStatus(string orderId, string orderType = null);

    /// <summary>
    /// Gets the shopping cart's detail.
    /// </summary>
    void GetOrderDetail();

    /// <summary>
    /// Gets the order detail.
    /// </summary>
    /// <returns></returns>
    Task<List<OrdersDetailModel>> GetOrderDetailAsync();


    Task<List<OrdersDetailModel>> GetOrderDetailAsync(string orderId);

    /// <summary>
    /// Gets the order's email notification.
    /// </summary>
    /// <param name="orderId">The order identifier.</param>
    /// <returns>OrderEmailNotification</returns>
    Task<OrderEmailNotification> GetOrderEmailNotification(string orderId);

    /// <summary>
    /// Gets the shopping cart's header.
    /// </summary>
    void GetOrderHeader();

    /// <summary>
    /// Gets the order header.
    /// </summary>
    /// <returns></returns>
    Task<OrderModel> GetOrderHeaderAsync();

    /// <summary>
    /// Gets the payment method.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <returns></returns>
    string GetPaymentMethod(OrderModel order);

    /// <summary>
    /// Gets the pickup date time.
    /// </summary>
    /// <param name="datetime">The datetime.</param>
    /// <returns></returns>
    string GetPickupDateTime(DateTime? datetime);

    /// <summary>
    /// Gets the name of the property.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="userPropertyName">Name of the user property.</param>
    /// <returns></returns>
    string GetPropertyName(string name, string userPropertyName);

    /// <summary>
    /// Gets the user's order.
    /// </summary>
    /// <returns>List<OrderModel></returns>
    public Task<List<OrderModel>> GetUserOrder();

    /// <summary>
    /// Previously verify that the request will call an external event
    /// </summary>
    /// <param name="order">order</param>
    /// <returns>bool</returns>
    bool InProcess(BranchOfficeUserOrderModel order);

    /// <summary>
    /// Determines whether the payment method of the order can be changed.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <returns></returns>
    bool IsChangePaymentMethod(BranchOfficeUserOrderModel order);

    /// <summary>
    /// Determines whether the order is missing a card.
    /// </summary>
    /// <param name="order">The order.</param>
    /// <returns></returns>
    bool IsMissingCard(BranchOfficeUserOrderModel order);

    /// <summary>
    /// Determines whether [is online pay] [the specified order].
    /// </summary>
    /// <param name="order">The order.</param>
    /// <returns>
    ///   <c>true</c> if [is online pay] [the specified order]; otherwise, <c>false</c>.
    /// </returns>
    bool IsOnlinePay(BranchOfficeUserOrderModel order);

    /// <summary>
    /// Determines whether [is transaction fail] [the specified order].
    /// </summary>
    /// <param name="order">The order.</param>
    /// <returns>
    ///   <c>true</c> if [is transaction fail] [the specified order]; otherwise, <c>false</c>.
    /// </returns>
    bool IsTransactionFail(BranchOfficeUserOrderModel order);

    /// <summary>
    /// Order is billed
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="statusOrder">The status order.</param>
    /// <returns></returns>
    bool OrderIsBilled(BranchOfficeOrderModel order, List<OrdersStatusModel> statusOrder);

    /// <summary>
    /// Order is billed
    /// </summary>
    /// <param name="order">The order.</param>
    /// <param name="statusOrder">The status order.</param>
    /// <returns></returns>
    bool OrderIsBilled(OrderModel order, List<OrdersStatusModel> statusOrder);

    /// <summary>
    /// Gets the shipping discount policy for a specified order total.
    /// </summary>
    /// <param name="total">The cart total amount to evaluate against the shipping discount policy.</param>
    /// <param name="deliveryDate">Optional delivery date.</param>
    /// <param name="creditCardId">Credit card ID used for payment.</param>
    /// <returns>PolicyDiscountDTO containing shipping discount details.</returns>
    Task<PolicyDiscountDTO> PolicyShippingDiscount(decimal total, DateTime? deliveryDate = null,
        string? creditCardId = null);

    Task<bool> Reorder(string orderId);

    /// <summary>
    /// Sets the shipping amount for an order based on the shipping discount policy.
    /// </summary>
    /// <param name="order">The order model to update with the shipping amount.</param>
    /// <param name="deliveryDate">Optional delivery date.</param>
    /// <param name="creditCardId">Credit card ID used for payment.</param>
    /// <returns>Task representing the asynchronous operation.</returns>
    Task SetShippingAmount(OrderModel order, DateTime? deliveryDate = null, string? creditCardId = null);

    /// <summary>
    /// Gets order by its identifier.
    /// </summary>
    /// <param name="orderId">The order identifier to search for.</param>
    /// <returns>The order with the specified ID.</returns>
    Task<OrderModel> SingleOrder(string orderId);

    /// <summary>
    /// Checks if [order requires re-payment] [the specified order].
    /// </summary>
    /// <param name="order">The order.</param>
    /// <returns>
    ///   <c>true</c> if [order requires re-payment] [the specified order]; otherwise, <c>false</c>.
    /// </returns>
    bool UpdatePaymentCard(BranchOfficeUserOrderModel order);
}

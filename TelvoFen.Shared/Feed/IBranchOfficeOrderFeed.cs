/*
 * Declares lookup of one order and its detail lines, a paged keyword search, branch stock
 * validation, and changing an order's payment card.
 */
using TelvoFen.Shared.Models.Cart;
using TelvoFen.Shared.Models.Orders;


namespace TelvoFen.Shared.Feed;

public interface IBranchOfficeOrderFeed
{
    Task<BranchOfficeUserOrderModel> GetOrder(string orderId);
    Task<List<BranchOfficeOrderDetailModel>> GetOrderDetail(string orderId);
    /// <summary>
    /// pageSize and pageIndex select which page of the keyword search is returned.
    /// </summary>
    Task<List<BranchOfficeUserOrderModel>> GetOrders(string keywords, int pageSize, int pageIndex);
    Task<StockValidationModel> StockValidation(string branchOfficeId);
    Task<bool> UpdatePaymentMethod(string orderId, string creditCardId, string branchOfficeId);
}

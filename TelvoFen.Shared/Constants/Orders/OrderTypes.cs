/*
 * The two order types: picked up or delivered.
 */
namespace TelvoFen.Shared.Constants.Orders;
public class OrderTypes
{
    public const string OrderPicking = "OrderPicking";
    public const string OrderDelivery = "OrderDelivery";
}

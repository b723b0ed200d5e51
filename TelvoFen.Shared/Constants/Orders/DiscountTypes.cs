/*
 * Discount policy codes: by order total, for a first purchase, and for recurring customers.
 */
namespace TelvoFen.Shared.Constants.Orders;
public class DiscountTypes
{
    public const string PolicyTotal = "DISCOUNTPOLICYTOTAL";
    public const string FirstBuy = "DISCOUNTPOLICYFIRTSBUY";
    public const string RecurringCustomers = "DISCOUNTPOLICYRECURRINGCUSTOMERS";
}

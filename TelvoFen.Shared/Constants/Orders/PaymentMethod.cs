/*
 * Payment method codes taken from enum member names: CashOnDelivery returns "CASHONDELIVERY" and
 * PayOnline returns "ONLINEPAY".
 */
namespace TelvoFen.Shared.Constants.Orders;
public class PaymentMethod
{
    public enum EnumPaymentMethods
    {
        NONE,
        CASHONDELIVERY,
        ONLINEPAY
    };

    public static string CashOnDelivery => EnumPaymentMethods.CASHONDELIVERY.ToString();
    public static string PayOnline => EnumPaymentMethods.ONLINEPAY.ToString();
}

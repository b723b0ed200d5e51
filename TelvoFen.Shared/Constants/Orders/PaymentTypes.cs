/*
 * Payment type codes taken from enum member names, so Cash returns "CASHPAYMENT". Renaming an enum
 * member changes the code produced, and NONE has no property of its own.
 */
namespace TelvoFen.Shared.Constants.Orders;
public class PaymentTypes
{
    public enum EnumPaymenthTypes
    {
        NONE,
        DEBITCREDITCARD,
        CASHPAYMENT,
        ONLINEPAY
    };

    public static string CreditCard => EnumPaymenthTypes.DEBITCREDITCARD.ToString();
    public static string Cash => EnumPaymenthTypes.CASHPAYMENT.ToString();
    public static string PayOnline => EnumPaymenthTypes.ONLINEPAY.ToString();
}

/*
 * Lists the default set of business custom-field codes. It includes billing, pending and completed
 * status codes for pickup and delivery, and advance-hours and scheduling limits. It also covers
 * the delivery switch, a map API key, the checkout detail mode and custom status codes.
 */
namespace TelvoFen.Shared.Constants.Business;

public class DefaultBusinessCustomFields
{
    public static List<string> Default = new List<string>
    {
        "BILLING-STATUS",
        "PENDING-BILL-STATU",
        "COMPLETED-STATU",
        "DELIVERY-BILLING-STATUS",
        "DELIVERY-PENDING-BILL-STATU",
        "DELIVERY-COMPLETED-STATU",
        "HOURSINADVANCE",
        "DELIVERYHOURSINADVANCE",
        "LIMITSCHEDULEDHOURS",
        "DISABLE-DELIVERY",
        "GOOGLE-API-KEY",
        "CHECKOUT-DETAIL-MODE",
        "FirstCustomStatusCode",
        "InProcessStatusCode",
        "InTransitStatusCode"
    };
}

/*
 * Holds uppercase order-status and payment-method codes as string constants; matching is by exact
 * string, so each value must equal the data as written.
 */
namespace SharedUI.Utils
{
    internal static class KnownOrderStates
    {
        public const string Processed = "ORDERPROCESSED";
        public const string Received = "ORDERRECEIVED";
        public const string Sent = "ODERSENT";
        public const string Completed = "ORDERCOMPLETED";
        public const string Order = "ORDER";
        public const string OnlinePaymentStore = "ONLINEPAYMENTSTORE";
        public const string PayOnDelivery = "DELIVERYVERSUSPAYMENT";
    }
}

/*
 * Attribute names stored in a checkout token: checkout type, order id, request limit, amount to
 * pay, and the endpoints and headers used on payment success or failure.
 */
namespace TelvoFen.Shared.Constants
{
    public class TokenAttributeNames
    {
        public const string CheckoutType = "CheckoutType";

        public const string OrderId = "OrderId";

        public const string RequestLimit = "RequestLimit";

        public const string TotalToPay = "TotalToPay";

        /// <summary>
        /// Stored values differ from member names; for example, SuccessPayment is stored as
        /// "EndPointSuccessPayment".
        /// </summary>
        public const string SuccessPayment = "EndPointSuccessPayment";

        public const string FailPayment = "EndPointFailPayment";

        public const string FailPaymentHeader = "EndPointHeaderFailPayment";
        public const string SuccessPaymentHeader = "EndPointHeaderSuccessPayment";
    }
}

/*
 * Payment states for orders, held as string constants rather than an enum. A stored status matches
 * only when its text is identical, case included. Each value equals its member name.
 */
namespace TelvoFen.Shared.Enums
{
    /// <summary>
    /// Because these are const, their values are compiled into every assembly that reads them.
    /// Renaming a value requires rebuilding those assemblies, and statuses already stored under the
    /// old text stop matching.
    /// </summary>
    public class PaymentStatus
    {
        /// <summary>
        /// The orders that have assigned this status was created by the system but
        /// waiting that the customer interacts with payment before to send it for
        /// credit card processing
        /// </summary>
        public const string PendingTransaction = "PendingTransaction";

        /// <summary>
        /// The orders that have assigned this status have been charged
        /// in their credit card but the system cannot update its status
        /// due to an error in the service call
        /// </summary>
        public const string ChargedButFailedToUpdate = "ChargedButFailedToUpdate";

        /// <summary>
        /// UpdatedPaymentMethod and ChangePaymentMethod are separate values, so a check for one
        /// does not match the other.
        /// </summary>
        public const string UpdatedPaymentMethod = "UpdatedPaymentMethod";

        /// <summary>
        /// The orders that have assigned this status were sent for credit
        /// card processing
        /// </summary>
        public const string TransactionInProgress = "TransactionInProgress";

        /// <summary>
        /// The orders that have assigned this status have passed all
        /// processing in the payment gateway
        /// </summary>
        public const string SuccessPayment = "SuccessPayment";

        /// <summary>
        /// The orders that have assigned this status have stopped in any processing
        /// within the payment gateway
        /// </summary>
        public const string TransactionFail = "TransactionFail";

        /// <summary>
        /// The orders that have this status are still in the read methodology
        /// of the cards added by the client
        /// </summary>
        public const string MissingCard = "MissingCard";

        /// <summary>
        /// The orders that have this status are still in  processing transaction From online provider
        /// </summary>
        public const string ChangePaymentMethod = "ChangePaymentMethod";
        
        public const string Canceled = "Canceled";
    }
}

/*
 * Holds the event-name strings passed to the pixel interop call; FacebookPixelExtensions matches
 * these exact strings against a settings list to decide whether to send each event.
 */
namespace SharedUI.Analytics.Extensions
{
    internal static class FacebookPixelEvents
    {
        public const string Search = "Search";
        public const string CompleteRegistration = "CompleteRegistration";
        public const string AddPaymentInfo = "AddPaymentInfo";
        public const string InitiateCheckout = "InitiateCheckout";
        public const string AddToWishlist = "AddToWishlist";
        public const string Subscribe = "Subscribe";
        public const string Purchase = "Purchase";
        public const string AddToCart = "AddToCart";
    }
}

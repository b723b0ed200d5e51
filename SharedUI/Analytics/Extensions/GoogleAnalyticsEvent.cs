/*
 * Holds the snake_case event-name strings passed as the first argument of the Google Analytics
 * track call; the payload keys built in GoogleAnalyticsEventsExtensions follow the same snake_case
 * naming.
 */
namespace SharedUI.Analytics.Extensions
{
    internal static class GoogleAnalyticsEvent
    {
        public const string AddPaymentInfo = "add_payment_info";
        public const string AddShippingInfo = "add_shipping_info";
        public const string AddToCart = "add_to_cart";
        public const string AddToWishlist = "add_to_wishlist";
        public const string Search = "search";
        public const string Login = "login";
        public const string Purchase = "purchase";
        public const string SignUp = "sign_up";
        public const string ViewPromotion = "view_promotion";
        public const string ViewSearchResult = "view_search_results";
        public const string BeginCheckout = "begin_checkout";
    }
}

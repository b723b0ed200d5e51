/*
 * Builds Google Analytics payloads as anonymous objects, one method per event, and hands each to
 * _TrackGoogleAnalyticsEvent, which forwards to the service's object overload. The anonymous
 * property names become the parameter keys sent to JavaScript, so renaming a C# member changes the
 * key. Checkout and purchase build their items from ProductModel code, name, price and quantity.
 * Cart and wishlist build a single item from their arguments.
 */
using TelvoFen.Shared.Models;
using SharedUI.Analytics.Services;
using System.Linq;
using System.Threading.Tasks;

namespace SharedUI.Analytics.Extensions
{
    public static class GoogleAnalyticsEventsExtensions
    {
        public static Task TrackGoogleAnalyticsSearchEvent(this IAnalyticsService service, string searchTerm) =>
           _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.Search, new
           {
               search_term = searchTerm
           });

        /// <summary>
        /// value is the total sent beside a one-item items array; when the unified caller computes
        /// it, 3 items at 4.50 give value 13.5, while the item keeps price 4.50 and quantity 3.
        /// </summary>
        public static Task TrackGoogleAnalyticsAddToCartEvent(this IAnalyticsService service, double value, string currency, string itemId, string itemName, double price, int quantity) =>
            _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.AddToCart, new
            {
                // Beware that currency codes need to be in ISO 4217 format ("USD"), not lowercase.
                currency,
                value,
                items = new[]
                {
                    new
                    {
                        item_id = itemId,
                        item_name = itemName,
                        price,
                        quantity
                    }
                }
            });

        /// <summary>
        /// Same shape as add_to_cart, but the amounts are decimal; the unified wishlist method
        /// passes its decimals straight through.
        /// </summary>
        public static Task TrackGoogleAnalyticsAddToWishlistEvent(this IAnalyticsService service, decimal value, string currency, string itemId, string itemName, decimal price, int quantity) =>
           _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.AddToWishlist, new
           {
               // Beware that currency codes need to be in ISO 4217 format ("USD"), not lowercase.
               currency,
               value,
               items = new[]
               {
                    new
                    {
                        item_id = itemId,
                        item_name = itemName,
                        price,
                        quantity
                    }
               }
           });

        /// <summary>
        /// With no products, params supplies an empty array and items is empty; passing null
        /// explicitly makes Select throw before anything is sent.
        /// </summary>
        public static Task TrackGoogleAnalyticsBeginCheckoutEvent(
            this IAnalyticsService service, string currency, double value, string coupon, params ProductModel[] products) =>
            _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.BeginCheckout, new
            {
                // Beware that currency codes need to be in ISO 4217 format ("USD"), not lowercase.
                currency,
                value = value,
                coupon = coupon,
                items = products.Select(product => new
                {
                    item_id = product.ProductCode,
                    item_name = product.ProductName,
                    price = product.Price,
                    quantity = product.Quantity
                })
            });

        /// <summary>
        /// The optional parameters come before params, so a caller passing products positionally
        /// must also pass shipping, tax, transactionId and coupon. The defaults send zero shipping
        /// and tax and a null transaction_id and coupon.
        /// </summary>
        public static Task TrackGoogleAnalyticsPurchaseEvent(
            this IAnalyticsService service, string currency, double value, double shipping = 0.0, double tax = 0.0, string transactionId = null, string coupon = null, params ProductModel[] products) =>
            _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.Purchase, new
            {
                transaction_id = transactionId,
                // Beware that currency codes need to be in ISO 4217 format ("USD"), not lowercase.
                currency = currency,
                value = value,
                coupon = coupon,
                shipping = shipping,
                tax = tax,
                items = products.Select(product => new
                {
                    item_id = product.ProductCode,
                    item_name = product.ProductName,
                    price = product.Price,
                    quantity = product.Quantity
                }),
            });

        /// <summary>
        /// This default applies only to direct callers; the unified TrackSignUpEvent always passes
        /// its own method value, an empty string unless given.
        /// </summary>
        public static Task TrackGoogleAnalyticsSignUpEvent(this IAnalyticsService service, string method = "UsernameAndPassword") =>
            _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.SignUp, new
            {
                method
            });

        public static Task TrackGoogleAnalyticsLoginEvent(this IAnalyticsService service, string method = "UsernameAndPassword") =>
            _TrackGoogleAnalyticsEvent(service, GoogleAnalyticsEvent.Login, new
            {
                method
            });

        /// <summary>
        /// Adds no filtering, so Google events ignore any pixel settings and depend only on the
        /// service's own online and enabled checks.
        /// </summary>
        private static Task _TrackGoogleAnalyticsEvent(
            this IAnalyticsService service,
            string eventName,
            object argument) =>
            service.TrackGoogleAnalyticsEvent(eventName, argument);
    }
}

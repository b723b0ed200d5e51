/*
 * Sends one business action to both pixel and Google Analytics by calling the provider-specific
 * extensions in turn. The pixel call is awaited first, then the Google call. The optional pixel
 * settings only filter the pixel call; the Google call still runs. An exception from the pixel
 * call stops the Google call from being made.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Services;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedUI.Analytics.Extensions
{
    public static class UnifiedAnalyticsExtensions
    {
        public static async Task TrackAddToCartEvent(this IAnalyticsService service, string currency, string itemId, string itemName, double price, int quantity = 1, double value = 0, FacebookPixelSettings settings = null)
        {
            // A value of zero or less means not supplied: quantity 2 at price 9.99 gives 19.98,
            // which becomes the pixel value and the Google value, while the Google item keeps the
            // unit price.
            if (value <= 0)
            {
                value = quantity * price;
            }

            await service.TrackPixelAddToCartEvent(itemId, itemName, value, currency, settings);
            await service.TrackGoogleAnalyticsAddToCartEvent(value, currency, itemId, itemName, price, quantity);
        }

        public static async Task TrackPurchaseEvent(this IAnalyticsService service, string currency, double value, IEnumerable<ProductModel> products, double shipping = 0, double tax = 0, string transactionId = null, string coupon = null, FacebookPixelSettings? settings = null)
        {
            await service.TrackPixelPurchaseEvent(value, currency, settings);
            // ToArray feeds the params array; a null products sequence throws here, after the
            // pixel purchase has already been sent.
            await service.TrackGoogleAnalyticsPurchaseEvent(currency, value, shipping, tax, transactionId, coupon, products.ToArray());
        }

        public static async Task TrackSearchEvent(this IAnalyticsService service, string keywords = "", FacebookPixelSettings? settings = null)
        {
            await service.TrackPixelSearchEvent(settings);
            await service.TrackGoogleAnalyticsSearchEvent(keywords);
        }

        /// <summary>
        /// The empty-string default is forwarded as is, so it replaces the Google sign-up method's
        /// own default label.
        /// </summary>
        public static async Task TrackSignUpEvent(this IAnalyticsService service, string method = "", FacebookPixelSettings? settings = null)
        {
            await service.TrackPixelCompleteRegistrationEvent(settings);
            await service.TrackGoogleAnalyticsSignUpEvent(method);
        }

        public static async Task TrackAddToWishListEvent(this IAnalyticsService service, string itemId, string itemName, string category = "", string currency = "", decimal price = 0, int quantity = 1, decimal value = 0, FacebookPixelSettings settings = null)
        {
            // Same fallback as the cart method, but in decimal; the pixel wishlist call receives
            // only id, name and category, with no value or currency.
            if (value <= 0)
            {
                value = quantity * price;
            }

            await service.TrackPixelAddToWishlistEvent(itemId, itemName, category, settings);
            await service.TrackGoogleAnalyticsAddToWishlistEvent(value, currency, itemId, itemName, price, quantity);
        }

    }
}

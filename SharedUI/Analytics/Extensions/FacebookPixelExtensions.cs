/*
 * Wraps IAnalyticsService with one method per pixel event. Each method builds an anonymous
 * parameter object, or null for events without data, and passes it through TrackPixelEvent.
 * TrackPixelEvent consults the optional settings to decide whether to send. Without settings every
 * event is forwarded to the service; with settings, only names listed in TrackedEvents go out, and
 * others get a completed task.
 */
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SharedUI.Analytics.Extensions
{
    public static class FacebookPixelExtensions
    {
        public static Task TrackPixelSearchEvent(this IAnalyticsService service, FacebookPixelSettings settings = null)
            => TrackPixelEvent(service, settings, FacebookPixelEvents.Search, null);

        public static Task TrackPixelCompleteRegistrationEvent(this IAnalyticsService service, FacebookPixelSettings settings = null)
            => TrackPixelEvent(service, settings, FacebookPixelEvents.CompleteRegistration, null);

        public static Task TrackPixelAddPaymentInfoEvent(this IAnalyticsService service, FacebookPixelSettings settings = null)
            => TrackPixelEvent(service, settings, FacebookPixelEvents.AddPaymentInfo, null);

        public static Task TrackPixelInitiateCheckoutEvent(this IAnalyticsService service, FacebookPixelSettings settings = null)
            => TrackPixelEvent(service, settings, FacebookPixelEvents.InitiateCheckout, null);

        public static Task TrackPixelSubscribeEvent(this IAnalyticsService service, FacebookPixelSettings settings = null)
            => TrackPixelEvent(service, settings, FacebookPixelEvents.Subscribe, null);

        /// <summary>
        /// The price argument is sent as the pixel value and the single id goes into content_ids as
        /// a string; the unified add-to-cart method passes the line total here, not the unit price.
        /// </summary>
        public static Task TrackPixelAddToCartEvent(this IAnalyticsService service, string id, string name, double price, string currency, FacebookPixelSettings settings = null) =>
            TrackPixelEvent(service, settings, FacebookPixelEvents.AddToCart, new { value = price, currency, content_name = name, content_ids = id, content_type = "product" });

        public static Task TrackPixelAddToWishlistEvent(this IAnalyticsService service, string id, string name, string category, FacebookPixelSettings settings = null
            ) => TrackPixelEvent(service, settings, FacebookPixelEvents.AddToWishlist, new
            {
                content_name = name,
                content_ids = id,
                content_category = category
            });

        /// <summary>
        /// Sends the same AddPaymentInfo event name as TrackPixelAddPaymentInfoEvent, but with
        /// category, ids, contents, currency and value attached.
        /// </summary>
        public static Task AddPaymentInfoEvent(this IAnalyticsService service, string contentCategory, IEnumerable<string> contentIds, IEnumerable<object> contents, string currency, double value, FacebookPixelSettings settings = null) =>
            TrackPixelEvent(service, settings, FacebookPixelEvents.AddPaymentInfo, new
            {
                content_category = contentCategory,
                content_ids = contentIds,
                contents,
                currency,
                value
            });

        public static Task TrackPixelPurchaseEvent(this IAnalyticsService service, double total, string currency, FacebookPixelSettings settings = null)
            => TrackPixelEvent(service, settings, FacebookPixelEvents.Purchase, new
            {
                currency,
                value = total
            });

        private static Task TrackPixelEvent(IAnalyticsService service, FacebookPixelSettings settings, string eventName, object parameters)
        {
            // A null settings makes the ?? yield true, so events are tracked by default. For
            // example, if TrackedEvents holds only Purchase, a Search call returns
            // Task.CompletedTask without reaching the service. Only settings is null-conditional,
            // so TrackedEvents must be non-null whenever settings is given.
            return (settings?.TrackedEvents.Contains(eventName) ?? true) ? service.TrackFacebookPixelEvent(eventName, parameters) : Task.CompletedTask;
        }
    }
}

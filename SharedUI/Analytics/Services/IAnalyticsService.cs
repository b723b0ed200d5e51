/*
 * Declares the analytics contract the extension classes build on: initialization, navigation
 * tracking, and three Google overloads differing in how event data is supplied. It also declares a
 * pixel call, a product-list helper, and global enable and disable. Configure is not part of it.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SharedUI.Analytics.Services
{
    public interface IAnalyticsService
    {
        void Initialize(string trackingId, string pixelId, string currency = "", string country = "");
        Task TrackNavigation(string uri);
        /// <summary>
        /// A call with only an event name binds here; an int second argument selects the next
        /// overload instead.
        /// </summary>
        Task TrackGoogleAnalyticsEvent(string eventName, string? eventCategory = null, string? eventLabel = null, int? eventValue = null);
        Task TrackGoogleAnalyticsEvent(string eventName, int eventValue, string? eventCategory = null, string? eventLabel = null);
        Task TrackGoogleAnalyticsEvent(string eventName, object eventData);
        Task TrackFacebookPixelEvent(string eventName, object eventData);
        Task TrackGAEvent(string eventName, string currency, double value, List<ProductModel> Products);
        void Enable();
        void Disable();
    }
}

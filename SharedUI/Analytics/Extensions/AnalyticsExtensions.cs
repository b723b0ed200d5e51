/*
 * Registers analytics in dependency injection: a scoped navigation-state holder and a scoped
 * IAnalyticsService whose factory builds AnalyticsService through the container, then hands the
 * given identifiers and flags to Configure before returning it.
 */
using Microsoft.Extensions.DependencyInjection;
using SharedUI.Analytics.Models;
using SharedUI.Analytics.Services;

namespace SharedUI.Analytics.Extensions
{
    public static class AnalyticsExtensions
    {
        public static void AddAnalytics(
            this IServiceCollection services,
            string trackingId = "",
            string pixelId = "",
            string currency = "",
            string countryCode = "",
            bool debug = false)
        {
            services.AddScoped<TrackingNavigationState>();
            services.AddScoped<IAnalyticsService>(p =>
            {
                var service = ActivatorUtilities.CreateInstance<AnalyticsService>(p);
                if (trackingId is not null)
                {
                    // Configure only stores these values; the JavaScript side is set up later, on
                    // the first tracking call that runs Initialize.
                    service.Configure(trackingId,pixelId,currency,countryCode,debug);
                }
                return service;
            });
        }
    }
}

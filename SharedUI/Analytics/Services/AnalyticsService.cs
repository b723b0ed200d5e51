/*
 * Bridges analytics calls to JavaScript functions under AnalyticsInterop. Configure only stores
 * identifiers. The first tracking call made while online runs Initialize, which invokes the
 * JavaScript configure and marks the service initialized. Every tracking path first checks network
 * status and the global flag that Enable and Disable set, and returns silently when either fails.
 * The category overloads reach these checks through the object overload. Calls then go through
 * InvokeVoidAsync, started via Task.Run.
 */
using Microsoft.JSInterop;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedUI.Analytics.Services
{
    public class AnalyticsService : IAnalyticsService
    {
        /// <summary>
        /// IJSRuntime resolves these dotted names on the page's global object, so AnalyticsInterop
        /// must be loaded before any tracking call.
        /// </summary>
        private const string AnalyticsInteropConfigure = "AnalyticsInterop.configure";
        private const string AnalyticsInteropNavigate = "AnalyticsInterop.navigate";
        private const string AnalyticsInteropTrackEvent = "AnalyticsInterop.trackEvent";
        private const string AnalyticsInteropTrackFacebookPixelEvent = "AnalyticsInterop.trackPixelEvent";

        private readonly IJSRuntime _jsRuntime;
        private string _trackingId;
        private string _pixelId;
        /// <summary>
        /// Becomes true only after the configure interop runs while online; it stays false when
        /// offline, so the next online tracking call tries Initialize again.
        /// </summary>
        private bool _isInitialized;
        private bool _debug;
        private string _currency;
        private string _country;
        /// <summary>
        /// Starts true; while false, navigation, Google and pixel tracking all return before any
        /// interop.
        /// </summary>
        private bool _isGloballyEnabledTracking = true;

        public IMonitorStatusNetwork _monitorStatus { get; }

        public AnalyticsService(IJSRuntime jsRuntime, IMonitorStatusNetwork monitorStatus)
        {
            _jsRuntime = jsRuntime;
            _monitorStatus = monitorStatus;
        }

        /// <summary>
        /// Only stores the values; _debug is set only here, so Initialize sends whatever Configure
        /// last stored, false if Configure never ran.
        /// </summary>
        public void Configure(string trackingId, string pixelId, string currency, string country, bool debug)
        {
            _currency = currency;
            _country = country;
            _trackingId = trackingId;
            _pixelId = pixelId;
            _debug = debug;

        }

        /// <summary>
        /// The fields are overwritten before the online check, so an offline call still records the
        /// identifiers for a later retry.
        /// </summary>
        public void Initialize(string trackingId, string pixelId, string currency = "", string country = "")
        {
            _trackingId = trackingId;
            _currency = currency;
            _country = country;
            _pixelId = pixelId;

            if(!_monitorStatus.Online)
                return;

            // Only null is rejected; an empty id, such as the registration default, passes and is
            // sent to JavaScript.
            if (trackingId==null)
                throw new InvalidOperationException("Invalid TrackingId");

            // In-process runtimes invoke synchronously; otherwise the async InvokeAsync delegate
            // and its arguments are handed to TaskExecutor.RunTimeSync.
            if (_jsRuntime is IJSInProcessRuntime jsInProcess)
            {
                jsInProcess.Invoke<string>(AnalyticsInteropConfigure, _trackingId, _pixelId, _currency, _country, _debug);
            }
            else
            {
                TaskExecutor.RunTimeSync(_jsRuntime.InvokeAsync<string>, AnalyticsInteropConfigure, _trackingId, _pixelId, _currency, _country, _debug);
            }

            _isInitialized = true;
        }

        public async Task TrackNavigation(string uri)
        {
            if (!_monitorStatus.Online )
                return;

            if (!_isGloballyEnabledTracking)
                return;

            // Lazy setup: if Initialize throws for a null tracking id, this tracking call fails
            // with that exception.
            if (!_isInitialized)
                Initialize(_trackingId, _pixelId, _currency, _country);

            await Task.Run(() => _jsRuntime.InvokeVoidAsync(AnalyticsInteropNavigate, _trackingId, _pixelId, uri)).ConfigureAwait(false);
        }

        /// <summary>
        /// Any exception is caught and discarded, so the caller never sees a failure; a null
        /// Products list sends an empty items array.
        /// </summary>
        public async Task TrackGAEvent(string eventName, string currency, double value, List<ProductModel> Products)
        {
            try
            {
                await TrackGoogleAnalyticsEvent(eventName, new
                {
                    currency,
                    value,
                    items = (Products ?? new List<ProductModel>()).Select(product => new
                    {
                        item_id = product.ProductCode,
                        item_name = product.ProductName,
                        price = product.Price,
                        quantity = product.Quantity
                    })
                });
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Packs the three optional fields into one object and forwards it to the object overload,
        /// which repeats the online check and adds the enabled and initialization steps.
        /// </summary>
        public async Task TrackGoogleAnalyticsEvent(string eventName, string? eventCategory = null, string? eventLabel = null, int? eventValue = null)
        {
            if (!_monitorStatus.Online )
                return;

            await Task.Run(() => TrackGoogleAnalyticsEvent(eventName, new
            {
                eventCategory,
                eventLabel,
                eventValue
            })).ConfigureAwait(false);
        }

        /// <summary>
        /// Lets callers put the value first; the int converts to int? and reaches the category
        /// overload with the same fields.
        /// </summary>
        public Task TrackGoogleAnalyticsEvent(string eventName, int eventValue, string? eventCategory = null, string? eventLabel = null)
        {
            return TrackGoogleAnalyticsEvent(
                eventName,
                eventCategory,
                eventLabel,
                eventValue);
        }

        public async Task TrackGoogleAnalyticsEvent(string eventName, object eventData)
        {
            if (!_monitorStatus.Online )
                return;

            if (!_isGloballyEnabledTracking)
                return;

            if (!_isInitialized)
                Initialize(_trackingId, _pixelId, _currency, _country);

            await Task.Run(() => _jsRuntime.InvokeVoidAsync(AnalyticsInteropTrackEvent, eventName, eventData)).ConfigureAwait(false);
        }

        /// <summary>
        /// Same steps as the Google object overload but targets the pixel function; filtering by
        /// pixel settings happens in the extensions before this call.
        /// </summary>
        public async Task TrackFacebookPixelEvent(string eventName, object eventData)
        {
            if (!_monitorStatus.Online )
                return;

            if (!_isGloballyEnabledTracking)
                return;

            if (!_isInitialized)
                Initialize(_trackingId, _pixelId, _currency, _country);

            await Task.Run(() => _jsRuntime.InvokeVoidAsync(AnalyticsInteropTrackFacebookPixelEvent, eventName, eventData)).ConfigureAwait(false);
        }

        public void Enable()
        {
            _isGloballyEnabledTracking = true;
        }

        public void Disable()
        {
            _isGloballyEnabledTracking = false;
        }
    }
}

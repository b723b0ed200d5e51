/*
 * Wraps a JavaScript map and a place-search box for Blazor, driving the map through the
 * `mapAddress` JS functions. When not prerendering, initialization passes a .NET reference to
 * `configureGoogleApi`, which lets JS call the `[JSInvokable]` methods below; `loadedCompleted`
 * builds the map once, guarded by `MapIsInitialized`. Marker, map-ready and marker-drag events
 * from JS are forwarded to the parent's callbacks. Typing in the search box restarts a one-shot
 * 2-second timer, so autocomplete runs only after a pause or on Enter. Choosing a suggestion
 * fetches the place detail, moves the interactive marker there at zoom 18 and raises
 * `ClickOnAddress`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed.Google;
using TelvoFen.Shared.Models.Google;
using TelvoFen.Shared.Models.Tracking;
using TelvoFen.Shared.Services;
using TelvoFen.Components.Models.Map;

namespace SharedUI.Shared.Controls
{
    public partial class Map
    {

        [Inject] private IStartup _startup { get; set; }
        [Inject] private IGoogleFeed _google { get; set; }

        [Inject] private IJSRuntime _jsRuntime { get; set; }
        private ElementReference? Element { get; set; }

        /// <summary>
        /// Created by the first marker call through `??=` and then reused by `AddMarker`,
        /// `AddMarkers` and `UpdateMarkerPosition`, so their marker callbacks reach this instance
        /// through a single reference.
        /// </summary>
        private DotNetObjectReference<Map> _markerReference;

        public string Keywords { get; set; }

        /// <summary>
        /// `System.Timers.Timer` raises `Elapsed` on a thread-pool thread, which is why the search
        /// handlers route state changes through `InvokeAsync`.
        /// </summary>
        public System.Timers.Timer TimerSearch { get; set; }

        public List<Prediction> Predictions { get; set; }

        [Parameter] public MapSettings Settings { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public EventCallback<(decimal latitud, decimal longitud, string description)> ClickOnAddress { get; set; }

        [Parameter] public EventCallback MapOnReady { get; set; }
        [Parameter] public EventCallback<string> OnClickMarker { get; set; }

        /// <summary>
        /// Set only after the `initMap` call completes; checked by both `LoadedCompleted` and
        /// `InitMap`.
        /// </summary>
        private bool MapIsInitialized { get; set; } = false;

        protected override void OnInitialized()
        {
            base.OnInitialized();

            TimerSearch = new System.Timers.Timer();
            TimerSearch.Interval = TimeSpan.FromSeconds(2).TotalMilliseconds;
            // With `AutoReset` false, each `Start` yields at most one `Elapsed`, so the search
            // runs once per pause rather than every 2 seconds.
            TimerSearch.AutoReset = false;
            TimerSearch.Elapsed += SearchGoogleLocation;

        }


        protected override async Task OnInitializedAsync()
        {

            // JS interop cannot run during prerendering, so map setup starts only on the
            // interactive render.
            if(_startup.IsPreRender == false)
            {
                await _jsRuntime.InvokeVoidAsync("mapAddress.configureGoogleApi", DotNetObjectReference.Create(this));
            }

            await base.OnInitializedAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task InitMap()
        {
            if (MapIsInitialized)
            {
                return;
            }

            await _jsRuntime.InvokeVoidAsync("mapAddress.initMap", DotNetObjectReference.Create(this), Element, Settings);

            MapIsInitialized = true;
        }


        /// <summary>
        /// `Settings` is written before the JS call, so `InitMap` still picks up this position if
        /// the map is not built yet. The JS call is started but not awaited.
        /// </summary>
        public void SetInteractiveMarkerLatLng(decimal latitud, decimal longitude, decimal zoom)
        {
            Settings.Latitude = latitud;
            Settings.Longitude = longitude;
            Settings.Zoom = zoom;

            _ = _jsRuntime.InvokeVoidAsync("mapAddress.setInteractiveMarkerLatLng", Element, latitud, longitude, zoom);
        }

        public async Task AddMarker(MarkerIcon marker)
        {
            await _jsRuntime.InvokeVoidAsync("mapAddress.addMarker", Element, _markerReference ??= DotNetObjectReference.Create(this), marker);
        }

        public async Task AddMarkers(List<MarkerIcon> markers, bool clearAll)
        {
            await _jsRuntime.InvokeVoidAsync("mapAddress.addMarkers", Element, _markerReference ??= DotNetObjectReference.Create(this), markers, clearAll);
        }

        public async Task UpdateMarkerPosition(string id, List<LocationsDTO> positions)
        {
            await _jsRuntime.InvokeVoidAsync("mapAddress.updateMarkerPosition", Element, _markerReference ??= DotNetObjectReference.Create(this), id, positions);
        }

        public async Task ClearMarkers()
        {
            await _jsRuntime.InvokeVoidAsync("mapAddress.clearMarkers", Element);
        }

        /// <summary>
        /// Returns without waiting for the JS call to finish.
        /// </summary>
        public void CenterTo(double lantitude, double longitude, double zoom)
        {
            _jsRuntime.InvokeVoidAsync("mapAddress.centerTo", Element, lantitude, longitude, zoom);
        }

        /// <summary>
        /// Every key stops the pending countdown. Enter searches at once; any other key restarts
        /// the 2-second wait. For example, with keys typed 1 s apart, the first countdown is
        /// cancelled and the search runs 2 s after the last key.
        /// </summary>
        private void OnKeyDownInputSerch(KeyboardEventArgs e)
        {
            TimerSearch.Stop();

            if (e.Key == "Enter")
            {
                SearchGoogleLocation(this, EventArgs.Empty);
                return;
            }

            TimerSearch.Start(); 
        }

        private void SearchGoogleLocation(object sender, EventArgs e)
        {
            // Null, empty or whitespace-only input clears the suggestion list instead of querying.
            if (string.IsNullOrEmpty(Keywords?.Trim()))
            {
                InvokeAsync(ClearPredictions);
                return;
            }

            // The result is applied through `InvokeAsync` on the component's dispatcher. A null
            // response or null predictions becomes an empty list.
            _google.AutoComplete(Keywords).RunAsync(autComplete => { InvokeAsync(() => { Predictions = autComplete?.Predictions?.ToList() ?? new List<Prediction>(); StateHasChanged(); }); });
        }

        private void ClickOnLocation(Prediction prediction)
        {
            // The input shows the chosen text right away, before the detail lookup returns.
            Keywords = prediction.Description;

            _google.Detail(prediction.PlaceId).RunAsync(detail =>
            {
                InvokeAsync(ClearPredictions);

                // With no location in the detail, the suggestions are still cleared, but the
                // marker does not move and no callback is raised.
                if (detail?.Result?.Geometry?.Location is null)
                {
                    return;
                }

                decimal latitud = (decimal)detail.Result.Geometry.Location.Lat;
                decimal longitude = (decimal)detail.Result.Geometry.Location.Lng;

                // A chosen address is always shown at zoom 18, and that value is also stored in
                // `Settings`.
                SetInteractiveMarkerLatLng(latitud, longitude, 18);
                ClickOnAddress.InvokeAsync((latitud, longitude, prediction.Description));

            });
        }

        private void ClearPredictions()
        {
            Predictions?.Clear();
            InvokeAsync(() => { StateHasChanged(); });
        }

        private void ClearInputPredictions()
        {
            Keywords = string.Empty;
            ClearPredictions();
        }

        [JSInvokable("interactiveMarkerPositionChanged")]
        public void InteractiveMarkerPositionChanged(decimal latitude, decimal longitude)
        {
            // The description is empty because JS reports only coordinates here.
            ClickOnAddress.InvokeAsync((latitude, longitude, string.Empty));
        }

        [JSInvokable("loadedCompleted")]
        public async Task LoadedCompleted()
        {

            if (MapIsInitialized)
            {
                return;
            }

            await InitMap();
        }

        [JSInvokable("mapOnReady")]
        public async Task MapOnCompleted()
        {
            await MapOnReady.InvokeAsync();
        }

        [JSInvokable("onClickMarker")]
        public async Task ClickMarker(string markerId)
        {
            await OnClickMarker.InvokeAsync(markerId);
        }

    }
}

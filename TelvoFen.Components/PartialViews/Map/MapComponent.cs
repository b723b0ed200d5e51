/*
 * Hosts a Google map drawn by the JavaScript mapComponent module inside a captured div, and
 * forwards marker and camera commands to it. Initialization spans several calls.
 * OnInitializedAsync asks JS to configure the API, passing a .NET reference to this instance. JS
 * later calls loadedCompleted, which runs InitMap with the element and MapSettings, and after that
 * each parameter update rebuilds the map. One DotNetObjectReference is created lazily, shared by
 * every call and released on disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.Models.Map;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Components.PartialViews.Map
{
    public class MapComponent : BaseMapComponent, IDisposable
    {
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        private ElementReference? Element { get; set; }

        private DotNetObjectReference<MapComponent> _objRef;

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "data-id", Component.Id);
            __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action<MouseEventArgs>(OnClick)));
            // Clicks on the map do not propagate to enclosing elements.
            __builder.AddEventStopPropagationAttribute(3, "onclick", true);
            __builder.AddAttribute(4, "class", "map-component " + AllCssClasses);
            __builder.AddMultipleAttributes(5, Attributes);
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "google-map");
            // Element stays null until this render is applied, so JS calls made before the first
            // render receive no element.
            __builder.AddElementReferenceCapture(8, value => Element = value);
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                await _jsRuntime.InvokeVoidAsync("mapComponent.configureGoogleApi", _objRef ??= DotNetObjectReference.Create(this));
            }
            catch (Exception ex)
            {
                // A failed configuration is only logged; initialization continues, and the map
                // still waits for a loadedCompleted callback.
                Console.Error.WriteLine(ex);
            }
            await base.OnInitializedAsync();
        }

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Only an already initialized map is rebuilt, and the flag is cleared first because
            // InitMap returns early while it is set.
            if (MapIsInitialized) {
                MapIsInitialized = false;
                await InitMap();
            }
        }

        protected async override Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
        }

        private async Task InitMap() {
            if (MapIsInitialized) {
                return;
            }
            await _jsRuntime.InvokeVoidAsync("mapComponent.initMap", _objRef ??= DotNetObjectReference.Create(this), Element, MapSettings);
            // Set only after the JS call completes, so a throwing initMap leaves the map marked
            // uninitialized.
            MapIsInitialized = true;
        }

        public void SetInteractiveMarkerLatLng(decimal latitud, decimal longitude, decimal zoom) {
            // MapSettings is updated so a later rebuild from OnParametersSetAsync starts at the
            // new marker position. The JS call is not awaited.
            MapSettings.Latitude = latitud;
            MapSettings.Longitude = longitude;
            MapSettings.Zoom = zoom;
            _ = _jsRuntime.InvokeVoidAsync("mapComponent.setInteractiveMarkerLatLng", Element, latitud, longitude, zoom);
        }

        public async Task AddMarker(MarkerIcon marker) {
            await _jsRuntime.InvokeVoidAsync("mapComponent.addMarker", Element, _objRef ??= DotNetObjectReference.Create(this), marker);
        }

        public async Task AddMarkers(List<MarkerIcon> markers, bool clearAll)
        {
            await _jsRuntime.InvokeVoidAsync("mapComponent.addMarkers", Element, _objRef ??= DotNetObjectReference.Create(this), markers, clearAll);
        }

        public async Task ClearMarkers() {
            await _jsRuntime.InvokeVoidAsync("mapComponent.clearMarkers", Element);
        }

        public void CenterTo(double lantitude, double longitude, double zoom) {
            // Unlike SetInteractiveMarkerLatLng, this leaves MapSettings untouched, so a rebuild
            // returns to the stored center.
            _ = _jsRuntime.InvokeVoidAsync("mapComponent.centerTo", Element, lantitude, longitude, zoom);
        }

        [JSInvokable("interactiveMarkerPositionChanged")]
        public void InteractiveMarkerPositionChanged(decimal latitude, decimal longitude)
        {

        }

        [JSInvokable("loadedCompleted")]
        public async Task LoadedCompleted() {
            if (MapIsInitialized) { 
                return;
            }
            await InitMap();
        }

        [JSInvokable("mapOnReady")]
        public async Task MapOnCompleted()
        {

        }

        [JSInvokable("onClickMarker")]
        public async Task ClickMarker(string markerId)
        {

        }

        void IDisposable.Dispose()
        {
            // After the base Dispose runs, releasing the reference stops JavaScript from invoking
            // this instance.
            Dispose();
            _objRef?.Dispose();
        }
    }
}

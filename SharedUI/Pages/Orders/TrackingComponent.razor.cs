/*
 * Shows live delivery tracking on a map. A ListenerTracking child streams messages for TrackingId,
 * and a Map is centred on the branch office. When the map reports ready, two markers are added,
 * branch office and delivery, both placed at the branch office. Each message that carries
 * locations moves the delivery marker, then every message is forwarded to the parent's Listener
 * callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Models.Tracking;
using SharedUI.Shared.Controls;
using TelvoFen.Components.Models.Map;

namespace SharedUI.Pages.Orders
{
    public class TrackingComponent : ComponentBase
    {

        [Parameter]
        public string TrackingId { get; set; }
        [Parameter]
        public EventCallback<ListenerModel> Listener { get; set; }
        /// <summary>
        /// Built in OnInitialized, which runs before the first render, so the Map always receives
        /// non-null settings.
        /// </summary>
        MapSettings MapSettings { get; set; }
        [Inject]
        private IBranchOfficeSettings _branchOfficeSettings { get; set; }
        /// <summary>
        /// Filled by the reference capture only after the Map is rendered, hence the
        /// null-conditional use in ListenerTracking.
        /// </summary>
        Map MapComponent { get; set; }
        List<LocationsDTO> Locations { get; set; } = new List<LocationsDTO>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ListenerTracking>(0);
            builder.AddComponentParameter(1, "TrackingId", TrackingId);
            builder.AddComponentParameter(2, "Listener", EventCallback.Factory.Create<ListenerModel>(this, ListenerTracking));
            builder.CloseComponent();

            builder.OpenComponent<Map>(3);
            builder.AddComponentParameter(4, "Settings", MapSettings);
            builder.AddComponentParameter(5, "Class", "tracking-map panel-rounded overflow-hidden");
            builder.AddComponentParameter(6, "MapOnReady", EventCallback.Factory.Create(this, MapReady));
            builder.AddComponentReferenceCapture(7, value => MapComponent = (Map)value);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Centres on the branch office, or on 0,0 when no branch office is set. The double
            // coordinates are cast to the decimal type that MapSettings takes.
            MapSettings = new MapSettings()
            {
                ShowSearchAddress = false,
                Latitude = (decimal)(_branchOfficeSettings.BranchOffice?.GetLatitude() ?? 0d),
                Longitude = (decimal)(_branchOfficeSettings.BranchOffice?.GetLongitude() ?? 0d),
                Zoom = 17,
            };
        }

        void ListenerTracking(ListenerModel e)
        {
            // A null Locations makes the comparison false, so only messages with at least one
            // location move the marker.
            if(e.Locations?.Count > 0)
            {
                // "DeliveryMarker" must match the marker Id added in MapReady for the update to
                // find it.
                MapComponent?.UpdateMarkerPosition("DeliveryMarker", e.Locations);
            }

            // Forwarded even when it has no locations, and the callback is not awaited.
            Listener.InvokeAsync(e);
        }

        async Task MapReady()
        {
            // Both markers start on the branch office. The delivery marker leaves that spot only
            // when a message with locations arrives.
            await MapComponent.AddMarkers(new List<MarkerIcon>() {

                new MarkerIcon(){
                    Id = "BranchhOffice",
                    Latitude = _branchOfficeSettings.BranchOffice?.GetLatitude() ?? 0d,
                    Longitude = _branchOfficeSettings.BranchOffice?.GetLongitude() ?? 0d,
                    Icon = "_content/UI/images/branch-office.png"
                },
                new MarkerIcon(){
                    Id = "DeliveryMarker",
                    Latitude = _branchOfficeSettings.BranchOffice?.GetLatitude() ?? 0d,
                    Longitude = _branchOfficeSettings.BranchOffice?.GetLongitude() ?? 0d,
                    Icon = "_content/UI/images/delivery-marker.png"
                }
            }, true);
      
        }



    }

}

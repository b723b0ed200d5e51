/*
 * Subscribes to the tracking service's Listener event when initialized, starts tracking for
 * TrackingId, and passes each incoming message to the parent through the Listener callback.
 * Disposal unsubscribes and stops the service.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Models.Tracking;

namespace SharedUI.Pages.Orders
{
    public class ListenerTracking : ComponentBase, IDisposable
    {

        [Parameter]
        public string TrackingId { get; set; }
        [Parameter]
        public EventCallback<ListenerModel> Listener { get; set; }
        [Inject]
        private IBranchOfficeSettings _branchOfficeSettings { get; set; }
        [Inject]
        private ITrackingService _trackingService { get; set; }

        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // Subscribing before InitTracking means messages raised as soon as tracking starts
            // already reach this handler.
            _trackingService.Listener += ListenerEvents;

            await _trackingService.InitTracking(TrackingId);
        }

        void ListenerEvents(object sender, ListenerModel e)
        {
            // The hub calls back outside the renderer: hand the message to the page on the renderer's dispatcher.
            InvokeAsync(() => Listener.InvokeAsync(e));
        }

        void IDisposable.Dispose()
        {
            // Unsubscribing first keeps this disposed component from receiving callbacks while the
            // service stops.
            _trackingService.Listener -= ListenerEvents;
            _trackingService.Stop();
        }

    }

}

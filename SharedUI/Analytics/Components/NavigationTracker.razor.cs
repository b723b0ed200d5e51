/*
 * Reports page navigations to the analytics service: the first page after the initial render and
 * every later location change go through one handler, which sends the location only when online
 * and when the shared navigation state allows it, then re-enables tracking.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Rendering;
using SharedUI.Analytics.Models;
using SharedUI.Analytics.Services;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Extensions;

namespace SharedUI.Analytics.Components;

public class NavigationTracker : ComponentBase, IDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }

    [Inject]
    protected IAnalyticsService Analytics { get; set; }
    [Inject]
    protected NavigationManager NavigationManager { get; set; }
    [Inject]
    protected TrackingNavigationState TrackingNavigationState { get; set; }
    [CascadingParameter]
    private IComponentConfiguration ComponentConfiguration { get; set; }

    protected override void OnInitialized()
    {
        base.OnInitializedAsync();
        // Removing the handler first means a repeated initialization cannot subscribe it twice and
        // report each navigation twice.
        NavigationManager.LocationChanged -= OnLocationChanged;
        NavigationManager.LocationChanged += OnLocationChanged;
    }

    protected override void OnAfterRender(bool firstRender)
    {
        base.OnAfterRender(firstRender);

        // The page the app opened on is reported here, once, after the first render.
        if (firstRender)
        {
            OnLocationChanged(NavigationManager.Uri).RunAsync();
        }
    }

    public void Dispose() => NavigationManager.LocationChanged -= OnLocationChanged;

    private async void OnLocationChanged(object sender, LocationChangedEventArgs args) => await OnLocationChanged(args.Location);

    private async Task OnLocationChanged(string location)
    {
        // Returning here also skips EnableTracking, so a disabled state stays disabled while
        // offline.
        if (!ComponentConfiguration.IsOnline) return;

        if (TrackingNavigationState.IsTrackingEnabled())
        {
            await Analytics.TrackNavigation(location).ConfigureAwait(false);
        }

        // Runs whether or not this navigation was sent, so turning tracking off skips only the
        // next navigation.
        TrackingNavigationState.EnableTracking();
    }
}

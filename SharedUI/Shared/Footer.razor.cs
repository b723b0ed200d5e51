/*
 * Shows the footer content from the pages feed, followed by a fixed mobile tab bar. On init it
 * uses the feed's footer. If there is none yet, it subscribes to the startup ready event and
 * fetches again when that fires. Either way the footer becomes the single item of Components.
 * SetComponent lets a caller swap it, and Dispose removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared.Builders;
using SharedUI.Shared.Controls;

namespace SharedUI.Shared;

public partial class Footer : IDisposable
{
    [Parameter]
    public TelvoFen.Shared.Models.ComponentsModel FooterComponent { get; set; }

    [Inject]
    IRuntimeApp _runtimeApp { get; set; }

    [Inject]
    IInfoUser _infoUser { get; set; }

    [Inject]
    IStartup _startup { get; set; }

    [Inject]
    IMessagingCenter _messagingCenter { get; set; }

    [Inject]
    IBusinessSettings _businessSettings { get; set; }

    [Inject]
    IPagesFeed _pagesFeed { get; set; }

    public List<ComponentsModel> Components { get; set; } = new();
    PageBuilder PageBuilder { get; set; }

    public TabControl.ItemTab[] Tabs { get; set; }

    /// <summary>
    /// FooterComponent must be a PropertyComponentModel or null, and null gives false. A missing
    /// "Design" value counts as "Simple", so only an explicit "Default" selects this design.
    /// </summary>
    public bool IsDefaultDesign =>
        ((TelvoFen.Components.Models.Component.PropertyComponentModel)FooterComponent)?.GetValueAs<string>("Design", "Simple") == "Default";

    protected override async Task OnInitializedAsync()
    {
        await SetFooterComponent();
        SetTabBar();
        await base.OnInitializedAsync();
    }

    public async Task SetComponent(ComponentsModel footerComponent)
    {
        await SetFooterComponent(footerComponent);
        // Skipped when PageBuilder is unset. Components has already been replaced whenever a
        // footer was found.
        PageBuilder?.Rebuild(Components);
    }

    private async Task SetFooterComponent(ComponentsModel footer = null)
    {
        FooterComponent = footer ?? await _pagesFeed.GetFooter();

        // With no footer yet, the handler below retries once startup raises its ready event. It
        // stays subscribed until Dispose, so every later raise fetches the footer again.
        if (FooterComponent == null)
            _startup.OnReadyRequiredService += StartupOnReadyPages;
        else
            InitializeListComponent();
    }

    private async void StartupOnReadyPages(object sender, EventArgs e)
    {
        FooterComponent = await _pagesFeed.GetFooter();
        InitializeListComponent();
    }

    void InitializeListComponent()
    {
        Components = new List<ComponentsModel>();
        if (FooterComponent != null) Components.Add(FooterComponent);
        // The handler runs from an event, so the re-render is queued through InvokeAsync onto the
        // component's dispatcher.
        InvokeAsync(StateHasChanged);
    }

    public void SetTabBar()
    {
        // Five fixed tabs. The cart tab is flagged IsCart, and the last tab has no Href and runs
        // ToggleNavMenu instead of navigating.
        Tabs = new TabControl.ItemTab[]
        {
            new() { Icon = "ph-house-simple ph-lg", Href = "/", Title = "Inicio" },
            new() { Icon = "ph-heart ph-lg", Href = "/wishlist", Title = "Lista de deseo" },
            new() { Icon = "ph-user ph-lg", Href = "/account", Title = "Mi cuenta" },
            new()
            {
                Icon = "ph-shopping-cart-simple ph-lg",
                Href = "/Cart",
                Title = "Carrito",
                IsCart = true
            },
            new()
            {
                Icon = "ph-list ph-lg",
                CallbackAction = new TabControl.ItemTab.DelegateCallbackAction(() =>
                {
                    ToggleNavMenu();
                }),
                Title = "Menú"
            }
        };
    }

    public void ToggleNavMenu()
    {
        // Every call sends the "ToggleNavMenu" message with the value true.
        _messagingCenter.Send<object, bool>(this, "ToggleNavMenu", true);
    }

    void IDisposable.Dispose() => _startup.OnReadyRequiredService -= StartupOnReadyPages;
}

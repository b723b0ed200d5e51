/*
 * Blazor code-behind for the page header. On init it fetches the server time and resolves the
 * header model, either from the parameter or from the pages feed, waiting for the startup ready
 * event when neither gives one. It wires cart and catalog events and messaging-center messages,
 * turning them into navigation, JavaScript calls or rebroadcast messages for other components. A
 * two-second timer then asks the cart for its item count. Dispose detaches the cart, catalog and
 * startup handlers and releases the JavaScript object reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TelvoFen.Components;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Models;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Extensions;
using TimerUtils = SharedUI.Extensions.TimerUtils;
using SharedUI.Shared.Builders;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Shared.Views;

public partial class Header : IDisposable
{
    [Inject] private ISpecificEventPlatform _specificPlatform { get; set; }
    [Inject] private INotificationFeed NotificationFeed { get; set; }
    [Inject] private ICart _cart { get; set; }
    [Inject] private IStartup _startup { get; set; }
    [Inject] private IShareLink _share { get; set; }
    [Inject] private IPagesFeed _pagesFeed { get; set; }
    [Inject] private IWishListFeed _wishList { get; set; }
    [Inject] private IBusinessFeed _businessFeed { get; set; }
    [Inject] private IDeviceInfo _deviceInfo { get; set; }
    [Inject] private IJSRuntime _jSRuntime { get; set; }
    [Inject] private ICatalogFeed _catalog { get; set; }
    [Inject] private IMessagingCenter _messagingCenter { get; set; }
    [Inject] private IBusinessSettings _businessSettings { get; set; }
    [Inject] private IRuntimeApp _runtimeApp { get; set; }
    [Inject] private NavigationManager _navigationManager { get; set; }


    [Parameter] public ComponentsModel HeaderPreviewComponent { get; set; }
    /// <summary>
    /// Holds at most the single header model; it is replaced by InitializeListComponent and handed
    /// to PageBuilder on SetComponent.
    /// </summary>
    public List<ComponentsModel> Components { get; set; } = new();

    [CascadingParameter] public IUser User { get; set; }
    [CascadingParameter] public IComponentConfiguration Configurations { get; set; }
    [CascadingParameter] public DialogService DialogService { get; set; }

    /// <summary>
    /// Static, so it is shared by every Header instance; it runs after each render and after
    /// SetComponent.
    /// </summary>
    public static Action OnLoad { get; set; }

    private DateTime ServerTime { get; set; }
    /// <summary>
    /// Created on the first go-back request and disposed in Dispose.
    /// </summary>
    private DotNetObjectReference<Header> _objRef;

    private PageBuilder PageBuilder { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Fetched first because Catalog_OnPropertyChanged passes ServerTime into every product
        // model it builds.
        ServerTime = await _businessFeed.GetServerTime();
        await SetHeaderComponent(HeaderPreviewComponent);
        Events();
        SubscribeMessages();
        // After two seconds, RequestData runs under the "RefreshHeaderData" key.
        TimerUtils.Invoke(TimeSpan.FromSeconds(2), RequestData, "RefreshHeaderData");
        await base.OnInitializedAsync();
    }

    protected override void OnAfterRender(bool firstRender)
    {
        base.OnAfterRender(firstRender);
        OnLoad?.Invoke();
    }

    /// <summary>
    /// Lets a caller swap the header at runtime; PageBuilder is rebuilt only when it has been set.
    /// </summary>
    public async Task SetComponent(ComponentsModel header)
    {
        await SetHeaderComponent(header);
        PageBuilder?.Rebuild(Components);
        OnLoad?.Invoke();
    }

    private async Task SetHeaderComponent(ComponentsModel header = null)
    {
        // A null argument falls back to the pages feed, and if that is also null the header is
        // loaded later by the startup ready event.
        HeaderPreviewComponent = header ?? await _pagesFeed.GetHeader();
        if (HeaderPreviewComponent is null)
            _startup.OnReadyRequiredService += StartupOnReadyPages;
        else
            InitializeListComponent();
    }

    /// <summary>
    /// Async void because it is an event handler, so exceptions here do not reach whoever raised
    /// the event.
    /// </summary>
    private async void StartupOnReadyPages(object sender, EventArgs e)
    {
        HeaderPreviewComponent = await _pagesFeed.GetHeader();
        InitializeListComponent();
    }

    private void Events()
    {
        _cart.UpdatedItemCount += Cart_UpdatedItemCount;
        _catalog.OnPropertyChanged += Catalog_OnPropertyChanged;
        SendNotificationCount();
    }

    private void InitializeListComponent()
    {
        Components = new List<ComponentsModel>();
        if (HeaderPreviewComponent is not null)
            Components.Add(HeaderPreviewComponent);

        // Goes through InvokeAsync because this can run from the startup event rather than from
        // the renderer.
        InvokeAsync(StateHasChanged);
    }
    private void SubscribeMessages()
    {
        _messagingCenter.Subscribe<object, ParamsSearch>(this, "OnSearch", OnSearch);
        _messagingCenter.Subscribe<object, bool>(this, "OnGoBack", OnGoBack);
        _messagingCenter.Subscribe<object, bool>(this, "OnShare", OnShare);
        _messagingCenter.Subscribe<object, bool>(this, "GoToSignOut", GoToSignOut);
        _messagingCenter.Subscribe<object, bool>(this, "GoToLogin", GoToLogin);
        _messagingCenter.Subscribe<object, bool>(this, "GoToShoppingCart", GoToShoppingCart);
    }

    private void OnSearch(object sender, ParamsSearch param)
    {
        // Empty keywords go to the bare search page; otherwise keywords are escaped, so "red
        // shoes" with category "A1" becomes /Search/red%20shoes/A1.
        if(string.IsNullOrEmpty(param.Keywords))
            _navigationManager.NavigateTo("/Search");
        else
            _navigationManager.NavigateTo($"/Search/{Uri.EscapeDataString(param.Keywords)}/{param.CategoryCode}");
    }

    private void GoToSignOut(object sender, bool param) => _navigationManager.NavigateTo($"/SignOut");

    /// <summary>
    /// The full current URI is escaped into returnUrl.
    /// </summary>
    private void GoToLogin(object sender, bool param) => _navigationManager.NavigateTo($"/Login?returnUrl={Uri.EscapeDataString(_navigationManager.Uri)}");

    private void GoToShoppingCart(object sender, bool param) => _navigationManager.NavigateTo($"/Cart");

    private void RequestData() => _cart.GetItemCount();

    /// <summary>
    /// The ??= reuses one reference across calls, so Dispose has only one to release.
    /// </summary>
    private void OnGoBack(object sender, bool param) => _jSRuntime.InvokeVoidAsync("JsgGoBack", _objRef ??= DotNetObjectReference.Create(this));

    private void OnShare(object sender, bool param)
    {
        // On Firefox only the share-link toggle is shown, and the platform and JavaScript paths
        // are skipped.
        if (_deviceInfo.Browser == "firefox")
        {
            _share.Toggle(true);
            return;
        }


        // On mobile the share URL is rebuilt on the business URL, so a current path of
        // "products/5" becomes BusinessUrl followed by "/products/5".
        if (_runtimeApp.Platform == Platforms.Mobile)
            _specificPlatform.Share($"{_businessSettings.BusinessUrl}/{_navigationManager.ToBaseRelativePath(_navigationManager.Uri)}");
        else
            _jSRuntime.InvokeVoidAsync("shareLink", _navigationManager.Uri);
    }

    public void ToggleNavMenu()
    {
        _messagingCenter.Send<object, bool>(this, "ToggleNavMenu", true);
    }
    public void Cart_UpdatedItemCount(object sender, int count)
    {
        _messagingCenter.Send<object, int>(this, "Quantity", count);
    }

    protected void Catalog_OnPropertyChanged(object sender, ICatalogFeed catalog)
    {
        // A null MostViewed sends null; a missing user counts as not authenticated.
        _messagingCenter.SendAnonymously(this, "MostViewedProducts", catalog.MostViewed?.Select(sm => sm.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, User?.IsAuthenticated ?? false, _businessSettings.BusinessTax)).ToList());
    }

    void IDisposable.Dispose()
    {
        // Removing a handler that was never attached leaves the event unchanged, so this is fine
        // when the header arrived without the startup wait.
        _startup.OnReadyRequiredService -= StartupOnReadyPages;
        _cart.UpdatedItemCount -= Cart_UpdatedItemCount;
        _catalog.OnPropertyChanged -= Catalog_OnPropertyChanged;
        _objRef?.Dispose();
    }

    private void SendNotificationCount()
    {
        InvokeAsync(new Action(() =>
        {
            // The inbox count is broadcast as "CountNotifications" once the feed call completes.
            NotificationFeed.GetInboxCount().RunAsync(result => _messagingCenter.Send(this, "CountNotifications", result));
        }));


    }
}

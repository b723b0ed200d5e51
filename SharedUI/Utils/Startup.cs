/*
 * Drives startup in stages coordinated with JavaScript. LoadInitializeData records the business
 * id. When JavaScript invokes loadedCompleted, the business, localization, user claims, pages and
 * an order id load, IsLoaded is set and OnReadyRequiredService is raised. LoadSecondaryResources
 * gives JavaScript a reference it can use to invoke loadedSecondaryResourceRequiredCompleted,
 * which loads branch office data and user custom fields and then raises
 * OnReadySecondaryResourcesRequired. InitOtherServices starts analytics, cart, wish list and
 * animations without awaiting them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using TelvoFen.Components.Enum;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.User;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Device.SignalR;
using SharedUI.Analytics.Services;
using System.Net.Http;

namespace SharedUI.Utils;

public partial class Startup : IStartup
{
    public IBusinessFeed _businessFeed;
    public IInfoUser _infoUser;
    public IOrderFeed _orderFeed;
    public IPagesFeed _pagesFeed;
    IBusinessSettings _businessSettings;
    public IWishListFeed _wishListFeed;
    public ICart _cart;
    
    readonly IServiceProvider _serviceProvider;
    IDeviceInfo _deviceInfo;
    public IServerConnection _serviceConnection;
    public IAnalyticsService _analyticsService;

    public ICatalogFeed _catalogFeed;

    IBranchOfficeFeed _branchOfficeFeed;
    private readonly ILocalStorageService _localStorageService;
    private readonly IMonitorStatusNetwork _monitorStatusNetwork;
    IUserCustomFieldFeed _userCustomFieldFeed;
    private readonly IRuntimeApp _runtimeApp;


    /// <summary>
    /// Set true only at the end of LoadedCompleted, after all required data has loaded.
    /// </summary>
    public bool IsLoaded { get; set; }
    public bool IsPreviewTemplate { get; set; }


    IJSRuntime _jsRuntime { get; set; }

    public string BusinessId { get; set; }
    public bool IsPreRender { get; set; }

    /// <summary>
    /// Raised when the required stage finishes, and raised again early by LoadInitializeData once
    /// IsLoaded is true.
    /// </summary>
    public event EventHandler OnReadyRequiredService;

    public event EventHandler OnReadySecondaryResourcesRequired;

    public event EventHandler OnReadyRequiredThemeColor;

    public Startup(IServerConnection serviceConnection, IAnalyticsService analyticsService,
        IBusinessFeed businessFeed, ICatalogFeed catalogFeed,
        IDeviceInfo deviceInfo, IBranchOfficeFeed branchOfficeFeed, IBusinessSettings businessSettings,
        IServiceProvider serviceProvider, IInfoUser infoUser, IOrderFeed orderFeed,
        IMonitorStatusNetwork monitorStatusNetwork, IWishListFeed wishListFeed, IPagesFeed pagesFeed,
        IRuntimeApp runtimeApp, IJSRuntime jSRuntime, ILocalStorageService localStorageService, ICart cart, IUserCustomFieldFeed userCustomFieldFeed)
    {
        _localStorageService = localStorageService;
        _monitorStatusNetwork = monitorStatusNetwork;
        _serviceProvider = serviceProvider;
        _businessSettings = businessSettings;
        _wishListFeed = wishListFeed;
        _pagesFeed = pagesFeed;
        _runtimeApp = runtimeApp;
        _deviceInfo = deviceInfo;
        _serviceConnection = serviceConnection;
        _analyticsService = analyticsService;
        _businessFeed = businessFeed;
        _catalogFeed = catalogFeed;
        _infoUser = infoUser;
        _orderFeed = orderFeed;
        _cart = cart;
        _branchOfficeFeed = branchOfficeFeed;
        _jsRuntime = jSRuntime;
        _userCustomFieldFeed = userCustomFieldFeed;
    }

    public async Task LoadInitializeData(string businessId = null)
    {
        BusinessId = businessId;
        // On a repeat call after startup, subscribers are signalled at once, before the required
        // fields are initialized again.
        if (IsLoaded)
            OnReadyRequiredService?.Invoke(this, EventArgs.Empty);

        await InitializedRequiredFields();
    }

    public void ReadyThemeColor()
    {
        OnReadyRequiredThemeColor?.Invoke(this, EventArgs.Empty);
    }

    public void SetPersistanceBusiness(TelvoFen.Shared.ViewModels.BusinessSettings business)
    {
        _businessFeed.SetBusiness(business);
    }

    public void SetPersistancePages(List<TemplatesModel> pages)
    {
        _pagesFeed.SetPages(pages);
    }

    [JSInvokable("loadedCompleted")]
    public async Task LoadedCompleted()
    {
        // Outside MAUI the loading screen is removed first; under MAUI it stays until device info
        // has initialized.
        if (_runtimeApp.Platform != Platforms.MAUI)
            RemoveLoading();

        // The business must load before localization resources and claims, which run in that order
        // after it.
        await _businessFeed.GetBusiness(BusinessId);
        await _serviceProvider.GetRequiredService<TelvoFen.Components.Services.ILocalizationService>().LoadResourcesAsync();

        await _infoUser.GetClaimsPrincipal();

        // Pages and the new order id are fetched together, and both results come back as one
        // tuple.
        var (pagesPersistent, orderId) = await TaskExecutor.WhenAll(_pagesFeed.GetAllPagesFromService(), _orderFeed.GenerateOrderId());

        _infoUser.OrderId = orderId;

        if (_runtimeApp.Platform != Platforms.MAUI)
            _deviceInfo.GetDeviceInfo();
        else
            await _deviceInfo.InitDeviceInfoSync();

        if (_runtimeApp.Platform == Platforms.MAUI)
            RemoveLoading();

        IsLoaded = true;
        // Raised only after IsLoaded is set, so handlers that check IsLoaded see true.
        OnReadyRequiredService?.Invoke(this, EventArgs.Empty);
    }

    public void LoadSecondaryResources()
    {
        var jsMethod = $"loadingPage.loadSecondaryRequiredScripts";
        // The synchronous in-process runtime is used when available. Otherwise the asynchronous
        // call is not awaited, and the method returns before the script runs.
        if (_jsRuntime is IJSInProcessRuntime p)
            p.InvokeVoid(jsMethod, DotNetObjectReference.Create(this));
        else
            _jsRuntime.InvokeVoidAsync(jsMethod, DotNetObjectReference.Create(this));
    }

    [JSInvokable("loadedSecondaryResourceRequiredCompleted")]
    public async Task LoadedSecondaryResources()
    {
        // The custom-field request starts before the branch office step so the two overlap.
        // Anonymous users get a completed null task instead.
        var taskCustomFieds = _infoUser.IsAuthenticated ? _userCustomFieldFeed.GetCustomFields() : Task.FromResult<UserCustomFieldsModel>(null);
        if (_businessSettings.HasFeature("BranchOffice"))
        {
            var infoBranch = _branchOfficeFeed.SetServiceAndBranchOffice();
            await infoBranch.ConfigureAwait(false);
        }
        var customFields = await taskCustomFieds;
        // A null result is replaced by an empty model, so CustomFields is never left null here.
        _infoUser.CustomFields = customFields ?? new UserCustomFieldsModel();
        // "S" is used when the custom fields carry no GenderCode.
        _infoUser.Gender = _infoUser.CustomFields?.GenderCode ?? "S";
        OnReadySecondaryResourcesRequired?.Invoke(this, EventArgs.Empty);
    }

    public void InitOtherServices()
    {
        // Analytics starts on a background task, and any exception it throws is swallowed so the
        // rest of startup goes on.
        Task.Run(async () =>
        {
            try
            {
                _analyticsService.Initialize(_businessSettings.GoogleAnalyticsId,
                    _businessSettings.FacebookPixelSettings?.FacebookPixelId, _businessSettings.CurrencyCode,
                    _businessSettings.CountryCode);
            }
            catch
            {
            }
        }).RunAsync();

        // The cart, wish list and animation calls below are started without being awaited.
        _cart.GetOrderDetail();
        _wishListFeed.GetWishList().RunAsync();
        initJsInterop();
    }

    void initJsInterop()
    {
        // init runs before reInit; neither call is awaited.
        _jsRuntime.InvokeVoidAsync("animations.init");
        _jsRuntime.InvokeVoidAsync("animations.reInit");
    }

    void RemoveLoading()
    {
        // Removes the loading screen, then re-initializes lazy images for the content now visible.
        _jsRuntime.InvokeVoidAsync("loadingPage.remove");
        _jsRuntime.InvokeVoidAsync("lazyImage.reInit");
    }

    /// <summary>
    /// The parameterless overload and the two methods below do nothing and complete at once.
    /// </summary>
    public Task LoadInitializeData()
    {
        return Task.CompletedTask;
    }

    public Task StartRequiredService()
    {
        return Task.CompletedTask;
    }

    public Task PreloaderData(PersistentComponentState persistentComponentState)
    {
        return Task.CompletedTask;
    }

    public void ClearResourceLanguage()
    {
        try
        {
            // Lowercase fragments matched against cache key names, so "categor" covers any key
            // containing "category" or "categories".
            var keyCache = new List<string>
            {
                "menu",
                "product-",
                "catalog",
                "categor",
                "gallery",
                "blog",
                "product",
                "allcategories",
                "productsnew",
                "wishlist",
                "productsfeature",
            };
            // Keys are read once up front, so a key matched by two fragments, such as "product-5"
            // by "product-" and "product", is targeted twice.
            var keys = _localStorageService.GetCacheKeys();
            foreach (var item in keyCache)
            {
                // Only the first key containing each fragment is removed per call; for example,
                // with "Catalog-1" and "catalog-2" stored, only "Catalog-1" goes.
                var key = keys.FirstOrDefault(c => c?.ToLower()?.Contains(item) ?? false);
                if (!string.IsNullOrEmpty(key?.Trim()))
                    _localStorageService.RemoveItemAsync(key);
            }
        }
        catch (Exception ex)
        {
            // Failures are logged to the console and never rethrown.
            Console.WriteLine($"ClearResourceLanguage: {ex.ToString()}");
        }
    }
}

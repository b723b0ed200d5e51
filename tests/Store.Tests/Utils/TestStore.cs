/*
 * Builds a dependency-injection container from the application's service types, with fakes for
 * HTTP, the JS runtime, local storage, navigation and the toast. All services are resolved from
 * one scope, so scoped services such as the feeds are shared within a test, while transient ones
 * such as ISync are new on each Get. Each test class creates its own TestStore and disposes it.
 * SetOnline scripts the browser's network-status call and reruns the server connection's initial
 * status check, which is how tests switch the services between offline and online.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Store.Tests.Fakes;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Services;
using TelvoFen.Components.Utils;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.App;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Checkout;
using TelvoFen.Shared.Services.Localization;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Settings;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data;
using TelvoFen.Utils.Data.Feed;
using TelvoFen.Utils.Data.LocalStorage;
using TelvoFen.Utils.Device.SignalR;
using TelvoFen.Utils.Device.Util;
using static TelvoFen.Shared.Enums.MonitorNetworkEnums;

namespace Store.Tests.Utils;

/// <summary>
/// The 003/004 services composed as 005 DependencyInjectionsExtension.AddApplicationDependecies does,
/// with fakes only at the edges: the HTTP handler, the JS runtime, local storage, the toast.
/// </summary>
public sealed class TestStore : IDisposable
{
    /// <summary>
    /// The root provider owns the singletons; it is disposed after the scope.
    /// </summary>
    private readonly ServiceProvider _root;
    private readonly IServiceScope _scope;

    public FakeHttpHandler Server { get; } = new();
    public FakeLocalStorage Storage { get; } = new();
    /// <summary>
    /// Loose mode returns default values for JS calls that have not been set up, instead of
    /// throwing.
    /// </summary>
    public BunitJSInterop JSInterop { get; } = new() { Mode = JSRuntimeMode.Loose };
    /// <summary>
    /// Other tests rely on these values: biz1 and es appear in route paths, and a BusinessTax of
    /// 0.1 gives a tax of 1.5 on 15.
    /// </summary>
    public BusinessSettings Business { get; } = new() { BusinessId = "biz1", Language = "es", PublicKey = "pk1", BusinessTax = 0.1m };
    public InfoUser User { get; } = new();

    public TestStore()
    {
        // u1 and order1 are the user and order ids that appear in posted bodies and route paths.
        User.LoadUser(new UserAccountDTO { Id = "u1", Email = "ana@example.com" });
        User.OrderId = "order1";
        // HostEnvironment also serves as the HttpClient base address, so relative routes such as
        // "api/Cart/..." resolve.
        IRuntimeApp runtimeApp = new RuntimeApp { Platform = Platforms.Web, HostEnvironment = new Uri("http://127.0.0.1:5080/") };

        var services = new ServiceCollection();
        services.AddScoped(_ => runtimeApp);
        services.AddSingleton(JSInterop.JSRuntime);
        services.AddSingleton<NavigationManager, TestNavigationManager>();
        services.AddSingleton<ILocalStorageService>(Storage);
        services.AddSingleton<IMcToast, FakeToast>();

        services.AddTransient<IServiceRequest, ServiceRequest>();
        // Every request goes through the fake handler, which records it and answers the routes the
        // tests register.
        services.AddScoped(_ => new HttpClient(Server) { BaseAddress = runtimeApp.HostEnvironment });
        services.AddScoped<IServerConnection, ServerConnection>();
        services.AddTransient<IMonitorStatusNetwork, MonitorStatusNetwork>();
        services.AddTransient<ISync, Sync>();
        services.AddScoped<IProductsFeed, ProductsFeed>();
        services.AddScoped<IOrderFeed, OrderFeed>();
        services.AddScoped<ICartFeed, CartFeed>();
        services.AddScoped<IWishListFeed, WishListFeed>();
        services.AddScoped<ICatalogFeed, CatalogFeed>();
        services.AddScoped<ILocalizationService, LocalizationService>();
        services.AddScoped<CacheStrategyService>();
        services.AddScoped<LocalStorageCart>();
        services.AddScoped<LocalStorageProduct>();
        services.AddScoped<LocaStorageWishList>();
        services.AddScoped<LocalStorageCatalog>();
        services.AddScoped<LocalStorageUser>();
        services.AddScoped<IOrderData, OrderData>();
        services.AddScoped<IDeviceInfo, DeviceInfo>();
        services.AddSingleton<IMessagingCenter, MessagingCenter>();
        // The factory returns the same User instance, so the tests and the services see one user.
        services.AddScoped<IInfoUser>(_ => User);
        // Business is registered as an instance, so a test can change Services after construction
        // and the services see the change.
        services.AddSingleton<IBusinessSettings>(Business);
        services.AddSingleton<IBranchOfficeSettings, BranchOfficeSettings>();
        services.AddScoped<CompressUtil>();

        _root = services.BuildServiceProvider();
        // Get resolves everything from this single scope for the life of the TestStore.
        _scope = _root.CreateScope();
    }

    public T Get<T>() => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>The browser reports the network status (JS NetWorkStatusInitDotNet) and the server connection passes it on.</summary>
    public Task SetOnline(bool online)
    {
        // Any arguments match; the JS call returns Connected or Disconnected depending on the
        // flag.
        JSInterop.Setup<StatusTypes>("NetWorkStatusInitDotNet", _ => true).SetResult(online ? StatusTypes.Connected : StatusTypes.Disconnected);
        // Awaiting the initial status check makes sure the new status has reached the services
        // before the test continues.
        return Get<IServerConnection>().InitialStatusAsync();
    }

    public void Dispose()
    {
        // The scope goes first, then the root that created it.
        _scope.Dispose();
        _root.Dispose();
    }
}

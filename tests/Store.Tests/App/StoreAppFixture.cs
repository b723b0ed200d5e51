/*
 * The shared fixture of the tests that run the store's own code end to end:
 *  - StoreAppFixture runs the backend stand-in (stubs/StoreApi) in process on 127.0.0.1 (a free port), seeded from its
 *    seed.json; one server per test class (IClassFixture<StoreAppFixture>), so a class's tests share its state.
 *    A subclass passes settings, e.g. StoreApi:DefaultBusinessId=TELVOFEN-SEDES for the branch-office mode.
 *  - StoreAppTest is a bunit context composed as WebApp composes the app (AddApplicationDependecies plus the web-only
 *    registrations of AddWebDependecies, AddAuthorizationCore, WebApp's appsettings.json), every HttpClient going to
 *    that server with one cookie jar, as in a browser. The browser's side of JS interop that the app reads back
 *    (local storage, compression, culture, the start-up loader's callbacks) is played by BrowserJSRuntime;
 *    every other JS call goes to bunit's JSInterop in loose mode.
 *
 * Use:
 *   public class MyTests : StoreAppTest, IClassFixture<StoreAppFixture>
 *   {
 *       public MyTests(StoreAppFixture api) : base(api) { }
 *
 *       [Fact] public async Task X()
 *       {
 *           await SignInAsync();                                   // optional: the demo customer
 *           var app = await RenderAppAsync("/cart");               // WebApp's App at that address, after the start
 *           app.WaitForAssertion(() => Assert.Contains("...", app.Markup));
 *           // or: await StartAsync(); var page = RenderWithCascades<SomeComponent>(p => p.Add(c => c.X, 1));
 *           // or: await StartAsync(); var feed = Get<IProductsFeed>();
 *       }
 *   }
 */
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.JSInterop;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;
using SharedUI.Utils;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Models.App;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using IStartup = TelvoFen.Shared.Services.IStartup;

// The app's code keeps some state in statics (it was written for the browser's one thread): its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Store.Tests.App;

/// <summary>The backend stand-in (stubs/StoreApi) run in process on 127.0.0.1, on a free port.</summary>
public class StoreAppFixture : IDisposable
{
    public const string DemoEmail = "cliente@telvofen.example";
    public const string DemoPassword = "Cliente123*";

    private readonly WebApplicationFactory<StoreApi.Store> _factory;

    public StoreAppFixture() : this(Array.Empty<(string, string)>()) { }

    protected StoreAppFixture(params (string Key, string Value)[] settings)
    {
        _factory = new WebApplicationFactory<StoreApi.Store>().WithWebHostBuilder(host =>
        {
            foreach (var (key, value) in settings)
                host.UseSetting(key, value);
        });
        _factory.UseKestrel(options => options.Listen(IPAddress.Loopback, 0));
        _factory.StartServer();
        var address = _factory.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        BaseAddress = new Uri(address.TrimEnd('/') + "/");
    }

    /// <summary>The server's address, e.g. http://127.0.0.1:41234/.</summary>
    public Uri BaseAddress { get; protected set; }

    /// <summary>The server's services (its in-memory <see cref="StoreApi.Store"/>).</summary>
    public IServiceProvider Server => _factory.Services;

    public StoreApi.Store Store => Server.GetRequiredService<StoreApi.Store>();

    public void Dispose() => _factory.Dispose();
}

/// <summary>A bunit context holding the app's services as WebApp composes them, over a <see cref="StoreAppFixture"/>.</summary>
public abstract class StoreAppTest : BunitContext
{
    private bool _started;

    /// <summary>Finds and fires on the renderer's dispatcher, as the browser's one thread does: a render in between can't leave the event on a handler that is gone.</summary>
    protected static void On(IRenderedComponent<WebApp.App> app, Action fire) => app.InvokeAsync(fire).GetAwaiter().GetResult();

    /// <summary>
    /// Plays the browser's side of the infinite scroll (interop.js initializeInfinityScroll): while the end of the list is in
    /// view, it asks the scroller for more (a page that comes back empty ends it), until the products shown pass the check.
    /// </summary>
    protected static async Task ScrollUntil(IRenderedComponent<WebApp.App> app, Action<List<string>> check)
    {
        var wait = TimeSpan.FromSeconds(60);
        app.WaitForAssertion(() => Assert.Single(app.FindComponents<TelvoFen.Components.Shared.Controls.InfiniteScrolling<TelvoFen.Shared.Models.ProductModel>>()), wait);
        var until = DateTime.UtcNow + wait;
        while (true)
        {
            var scroller = app.FindComponent<TelvoFen.Components.Shared.Controls.InfiniteScrolling<TelvoFen.Shared.Models.ProductModel>>();
            await app.InvokeAsync(scroller.Instance.LoadMoreItems);
            try
            {
                check(app.FindAll(".grid-product-responsive .product-name").Select(n => n.TextContent).ToList());
                return;
            }
            catch (Exception) when (DateTime.UtcNow < until)
            {
                await Task.Delay(300);
            }
        }
    }

    protected StoreAppTest(StoreAppFixture api)
    {
        Api = api;
        JSInterop.Mode = JSRuntimeMode.Loose;
        Browser = new BrowserJSRuntime((IJSInProcessRuntime)JSInterop.JSRuntime, () => Renderer.Dispatcher);

        // WebApp's wwwroot/appsettings.json, its addresses (the local server's) pointed at this server.
        var settings = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(RepoRoot, "WebApp", "wwwroot", "appsettings.json"))
            .Build().AsEnumerable()
            .ToDictionary(s => s.Key, s => s.Value?.Replace("http://127.0.0.1:5080/", api.BaseAddress.AbsoluteUri));
        Configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();

        // As AddWebDependecies(builder) does, the host builder's address and configuration being the server's.
        IRuntimeApp runtimeApp = new RuntimeApp { Platform = TelvoFen.Components.Enum.Platforms.Web, HostEnvironment = api.BaseAddress };
        Services.AddSingleton<IConfiguration>(Configuration);
        Services.AddScoped<IRuntimeApp>(_ => runtimeApp);
        GeoLocation.ServiceUrl = Configuration["GeoLocation"] ?? GeoLocation.ServiceUrl;
        TelvoFen.Shared.Constant.AppConfigurations.UrlS3 = Configuration["Storage"] ?? TelvoFen.Shared.Constant.AppConfigurations.UrlS3;
        Services.AddApplicationDependecies(runtimeApp);
        Services.AddScoped<ILocalStorageService, TelvoFen.Shared.Services.LocalStorage.LocalStorageService>();
        Services.AddScoped<TelvoFen.Components.Services.IPlatformFunctions, global::SharedUI.Services.WebPlatformFunctions>();
        Services.AddScoped<ISpecificEventPlatform, global::SharedUI.Services.WebEventPlatform>();
        // bunit's placeholders give way to the real authorization, as in WebApp.
        Services.RemoveAll<Microsoft.AspNetCore.Authorization.IAuthorizationService>();
        Services.RemoveAll<Microsoft.AspNetCore.Authorization.IAuthorizationPolicyProvider>();
        Services.AddAuthorizationCore();

        // The browser: one cookie jar for every HttpClient of the app, and the page's JS. The browser's one thread never
        // runs two requests at once; here each ServiceRequest (transient) gets its own client, whose headers it rewrites.
        Services.AddTransient(_ => new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = runtimeApp.HostEnvironment });
        Services.ConfigureHttpClientDefaults(client => client.ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler { CookieContainer = Cookies }));
        Services.AddSingleton<IJSRuntime>(Browser);
    }

    public StoreAppFixture Api { get; }

    /// <summary>The network drops every request to the path, as a lost connection does. Call it before the first Get or render.</summary>
    protected void FailRequestsTo(string path) =>
        Services.AddTransient(_ => new HttpClient(new FailingHandler(path, Cookies)) { BaseAddress = Api.BaseAddress });

    private sealed class FailingHandler(string path, CookieContainer cookies) : DelegatingHandler(new HttpClientHandler { CookieContainer = cookies })
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
            request.RequestUri!.AbsolutePath.Contains(path) ? throw new HttpRequestException("no connection") : base.SendAsync(request, cancellationToken);
    }

    public IConfiguration Configuration { get; }

    /// <summary>The browser's cookies (the server's session cookie after sign-in).</summary>
    public CookieContainer Cookies { get; } = new();

    /// <summary>The browser's JS: its local storage and the calls the page made.</summary>
    public BrowserJSRuntime Browser { get; }

    public T Get<T>() => Services.GetRequiredService<T>();

    /// <summary>
    /// The app's start as WebApp's App and _EmptyLayout run it, without rendering: network status, IStartup.LoadInitializeData
    /// (business, user, pages, order id), then the JS loader's call back (loadedSecondaryResourceRequiredCompleted) and
    /// InitOtherServices (cart, wish list).
    /// </summary>
    public async Task StartAsync()
    {
        var startup = Get<IStartup>();
        if (!_started)
        {
            await Get<IMonitorStatusNetwork>().Init();
            await RunStart(() => startup.LoadInitializeData());
            _started = true;
        }
    }

    /// <summary>
    /// Signs in through the app's own sign-in (ILoginViewModel, as the sign-in page does), then runs the start again,
    /// as the page's reload after sign-in does. Call it before rendering.
    /// </summary>
    public async Task SignInAsync(string email = StoreAppFixture.DemoEmail, string password = StoreAppFixture.DemoPassword)
    {
        await StartAsync();
        var login = Get<ILoginViewModel>();
        login.UserName = email;
        login.Password = password;
        Assert.True(await login.LoginUser(), "sign-in of " + email + " failed");
        await RunStart(Get<IStartup>().LoadedCompleted);
        Assert.True(Get<IInfoUser>().IsAuthenticated, email + " is not signed in after the reload");
    }

    /// <summary>Renders WebApp's root (App: router, MainLayout, header, footer) at the address, and waits for the start to end.</summary>
    public async Task<IRenderedComponent<WebApp.App>> RenderAppAsync(string url = "/")
    {
        Get<NavigationManager>().NavigateTo(url);
        var app = Render<WebApp.App>();
        app.WaitForState(() => Get<IStartup>().IsLoaded, TimeSpan.FromSeconds(20));
        await Browser.WhenCallbacksDone();
        _started = true;
        return app;
    }

    /// <summary>Renders a component inside the cascades WebApp's App gives (configuration, user, business, dialogs, modals).</summary>
    public IRenderedComponent<TComponent> RenderWithCascades<TComponent>(Action<ComponentParameterCollectionBuilder<TComponent>> parameters = null)
        where TComponent : IComponent
    {
        var settings = Get<IBusinessSettings>();
        var business = new global::SharedUI.Models.BusinessConfiguration
        {
            BusinessId = settings.BusinessId,
            BusinessName = settings.BusinessName,
            SiteUrl = Get<NavigationManager>().BaseUri,
            Platform = TelvoFen.Components.Enum.Platforms.Web,
        };
        var host = Render<AppCascades>(p => p
            .Add(c => c.Business, business)
            .Add(c => c.User, (TelvoFen.Components.Models.User.IUser)Get<IInfoUser>())
            .Add<TComponent>(c => c.ChildContent, parameters ?? (_ => { })));
        return host.FindComponent<TComponent>();
    }

    private async Task RunStart(Func<Task> start)
    {
        var startup = Get<IStartup>();
        // What App does when the required services are ready, and what _EmptyLayout does then.
        void OnReady(object sender, EventArgs e)
        {
            startup.LoadSecondaryResources();
            startup.InitOtherServices();
        }
        startup.OnReadyRequiredService += OnReady;
        try
        {
            await start();
        }
        finally
        {
            startup.OnReadyRequiredService -= OnReady;
        }
        await Browser.WhenCallbacksDone();
    }

    protected override void Dispose(bool disposing)
    {
        // The app starts work on timers (TimerUtils: the page builder's debounced loading, the header's refresh) that
        // outlive the page and would then meet disposed services, which in a test host ends the process: let them run
        // out first. The local storage's delayed writes (timers named by their keys) only reach the page's JS: they may stay.
        if (disposing)
        {
            var storageKeys = Services.GetService<ILocalStorageService>()?.GetCacheKeys() ?? new List<string>();
            DisposeComponentsAsync().GetAwaiter().GetResult();
            var field = typeof(TelvoFen.Components.Utils.TimerUtils).GetField("Data", BindingFlags.NonPublic | BindingFlags.Static)!;
            var timers = (System.Collections.IDictionary)field.GetValue(null)!;
            bool Pending()
            {
                try { return timers.Keys.Cast<string>().Any(k => !storageKeys.Contains(k)); }
                catch (InvalidOperationException) { return true; }
            }
            var until = DateTime.UtcNow.AddSeconds(10);
            while (Pending() && DateTime.UtcNow < until)
                Thread.Sleep(50);
            Browser.WhenCallbacksDone().Wait(TimeSpan.FromSeconds(10));
            // That Dictionary, and Sync's of the requests under way, are written from timer and pool threads (one thread in
            // the browser, many here): a race can leave one broken, and every later test with it. The next test starts afresh.
            field.SetValue(null, new Dictionary<string, System.Timers.Timer>());
            foreach (var name in new[] { "CurrentExecutes", "_cancellationTokenSourceQueue" })
            {
                var property = typeof(TelvoFen.Utils.Data.Sync).GetProperty(name, BindingFlags.NonPublic | BindingFlags.Static)!;
                property.SetValue(null, Activator.CreateInstance(property.PropertyType));
            }
        }
        base.Dispose(disposing);
    }

    private static string RepoRoot
    {
        get
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Store.slnx")))
                dir = dir.Parent;
            return dir?.FullName ?? throw new InvalidOperationException("Store.slnx not found above " + AppContext.BaseDirectory);
        }
    }

    /// <summary>The cascades of WebApp's App.razor around a child: the place to render a page or component outside the router.</summary>
    public sealed class AppCascades : ComponentBase
    {
        private DialogService _dialogService;

        [Parameter] public IBusinessConfiguration Business { get; set; }
        [Parameter] public TelvoFen.Components.Models.User.IUser User { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        public IComponentConfiguration Configuration { get; } = new ComponentConfiguration { IsOnline = true };

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CascadingAuthenticationState>(0);
            builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(b0 =>
            {
                b0.OpenComponent<CascadingValue<IComponentConfiguration>>(0);
                b0.AddComponentParameter(1, "Value", Configuration);
                b0.AddComponentParameter(2, "ChildContent", (RenderFragment)(b1 =>
                {
                    b1.OpenComponent<CascadingValue<TelvoFen.Components.Models.User.IUser>>(0);
                    b1.AddComponentParameter(1, "Value", User);
                    b1.AddComponentParameter(2, "ChildContent", (RenderFragment)(b2 =>
                    {
                        b2.OpenComponent<CascadingValue<IBusinessConfiguration>>(0);
                        b2.AddComponentParameter(1, "Value", Business);
                        b2.AddComponentParameter(2, "ChildContent", (RenderFragment)(b3 =>
                        {
                            b3.OpenComponent<CascadingValue<DialogService>>(0);
                            b3.AddComponentParameter(1, "Value", _dialogService);
                            b3.AddComponentParameter(2, "ChildContent", (RenderFragment)(b4 =>
                            {
                                b4.OpenComponent<CascadingModal>(0);
                                b4.AddComponentParameter(1, "ChildContent", ChildContent);
                                b4.CloseComponent();
                            }));
                            b3.CloseComponent();
                        }));
                        b2.CloseComponent();
                    }));
                    b1.CloseComponent();
                }));
                b0.CloseComponent();
            }));
            builder.CloseComponent();
            builder.OpenComponent<DialogService>(3);
            builder.AddComponentReferenceCapture(4, c => _dialogService = (DialogService)c);
            builder.CloseComponent();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // As in App.razor: the dialog service is a component, cascaded once it has been rendered.
            if (firstRender)
                StateHasChanged();
        }
    }
}

/// <summary>
/// The page's side of the JS functions whose results the app reads back, as WebApp/wwwroot/js defines them: local storage
/// (dataSyncLocalStorage; protected values are the page's own affair, kept here as given), mcCompress (gzip + base64),
/// blazorCulture, mcDeviceInfo.getInfo (a desktop window) and the start-up loader (loadingPage.*), which calls Startup back on the
/// renderer's dispatcher.
/// Every other call goes to bunit's JSInterop (loose mode), which records it.
/// </summary>
public sealed class BrowserJSRuntime : IJSInProcessRuntime
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IJSInProcessRuntime _bunit;
    private readonly Func<Dispatcher> _dispatcher;
    private readonly List<Task> _callbacks = new();

    public BrowserJSRuntime(IJSInProcessRuntime bunit, Func<Dispatcher> dispatcher)
    {
        _bunit = bunit;
        _dispatcher = dispatcher;
    }

    /// <summary>window.localStorage.</summary>
    public Dictionary<string, string> LocalStorage { get; } = new();

    /// <summary>How long the page's secondary scripts take to load; the start sets the branch office after them.</summary>
    public TimeSpan SecondaryScriptsLoadTime { get; set; }

    /// <summary>Waits for the .NET methods the page has called back so far.</summary>
    public async Task WhenCallbacksDone()
    {
        Task[] pending;
        do
        {
            lock (_callbacks) pending = _callbacks.ToArray();
            await Task.WhenAll(pending);
            lock (_callbacks) _callbacks.RemoveAll(t => t.IsCompleted);
        } while (_callbacks.Count > 0);
    }

    public TValue Invoke<TValue>(string identifier, params object[] args)
    {
        if (TryBrowser(identifier, args, out var result))
            return Convert<TValue>(result);
        return _bunit.Invoke<TValue>(identifier, args);
    }

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object[] args) => InvokeAsync<TValue>(identifier, CancellationToken.None, args);

    public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object[] args)
    {
        if (TryBrowser(identifier, args, out var result))
            return ValueTask.FromResult(Convert<TValue>(result));
        return _bunit.InvokeAsync<TValue>(identifier, cancellationToken, args);
    }

    private bool TryBrowser(string identifier, object[] args, out object result)
    {
        result = null;
        string Arg(int i) => args.Length > i ? args[i]?.ToString() : null;
        lock (LocalStorage)
        {
            switch (identifier)
            {
                case "dataSyncLocalStorage.getString":
                case "dataSyncLocalStorage.getEncryptedString":
                    result = LocalStorage.GetValueOrDefault(Arg(0));
                    return true;
                case "dataSyncLocalStorage.setString":
                case "dataSyncLocalStorage.setEncryptedString":
                    LocalStorage[Arg(0)] = Arg(1);
                    return true;
                case "dataSyncLocalStorage.delete":
                case "dataSyncLocalStorage.deleteEncrypted":
                    LocalStorage.Remove(Arg(0));
                    return true;
                case "blazorCulture.get":
                    result = LocalStorage.GetValueOrDefault("BlazorCulture");
                    return true;
                case "blazorCulture.set":
                    LocalStorage["BlazorCulture"] = Arg(0);
                    return true;
                case "mcCompress.compress":
                    result = Compress(Arg(0) ?? string.Empty);
                    return true;
                case "mcCompress.decompress":
                    result = string.IsNullOrEmpty(Arg(0)) ? null : new Json(Decompress(Arg(0)));
                    return true;
                case "mcDeviceInfo.getInfo":
                    // A desktop browser's window (the app takes a narrow or unknown window for a phone's).
                    result = new Json("{\"deviceId\":\"test-device\",\"displayMode\":\"browser\",\"browser\":\"chrome\",\"screenWidth\":1280,\"screenHeight\":900,\"os\":\"linux\"}");
                    return true;
                case "loadingPage.loadRequiredScripts":
                    CallBack(args[0], "loadedCompleted");
                    return true;
                case "loadingPage.loadSecondaryRequiredScripts":
                    CallBack(args[0], "loadedSecondaryResourceRequiredCompleted", SecondaryScriptsLoadTime);
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>The page calling a [JSInvokable] method of a DotNetObjectReference later, on the renderer's thread.</summary>
    private void CallBack(object dotNetObjectReference, string method, TimeSpan after = default)
    {
        var target = dotNetObjectReference.GetType().GetProperty("Value")!.GetValue(dotNetObjectReference);
        var invokable = target.GetType().GetMethods().Single(m => m.GetCustomAttribute<JSInvokableAttribute>()?.Identifier == method);
        var call = Task.Run(async () =>
        {
            await Task.Delay(after);
            await _dispatcher().InvokeAsync(() => (Task)invokable.Invoke(target, null));
        });
        lock (_callbacks) _callbacks.Add(call);
    }

    /// <summary>A JS object handed to .NET: deserialized into the type asked for.</summary>
    private sealed record Json(string Text);

    private static TValue Convert<TValue>(object value) => value switch
    {
        Json json => JsonSerializer.Deserialize<TValue>(json.Text, JsonOptions),
        TValue typed => typed,
        _ => default,
    };

    private static string Compress(string json)
    {
        using var output = new MemoryStream();
        using (var zip = new GZipStream(output, CompressionMode.Compress))
            zip.Write(Encoding.UTF8.GetBytes(json));
        return System.Convert.ToBase64String(output.ToArray());
    }

    private static string Decompress(string base64)
    {
        using var zip = new GZipStream(new MemoryStream(System.Convert.FromBase64String(base64)), CompressionMode.Decompress);
        using var reader = new StreamReader(zip, Encoding.UTF8);
        return reader.ReadToEnd();
    }
}

/*
 * Registers the client's services in the dependency-injection container for two hosts.
 * AddWebDependecies serves the browser and AddAppDependecies serves the native app. Each builds
 * one RuntimeApp, registers it and passes it to AddApplicationDependecies, which holds the shared
 * registrations. The web path also overrides two static URLs from configuration and adds three
 * web-only services afterwards. Every HttpClient factory here captures that one RuntimeApp, so its
 * HostEnvironment becomes the base address of each client built. Call exactly one entry point,
 * because the shared method branches on the RuntimeApp's Platform.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Encrypt;
using TelvoFen.Shared.Factory;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Feed.Google;
using TelvoFen.Shared.JSInterop.Checkout;
using TelvoFen.Shared.Models.App;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.App;
using TelvoFen.Shared.Services.Checkout;
using TelvoFen.Shared.Services.Contact;
using TelvoFen.Shared.Services.Header;
using TelvoFen.Shared.Services.LocalStorage;
using TelvoFen.Shared.Services.Subscription;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data;
using TelvoFen.Utils.Data.Feed;
using TelvoFen.Utils.Data.LocalStorage;
using TelvoFen.Utils.Device.SignalR;
using TelvoFen.Utils.Device.Util;
using TelvoFen.Utils.Device.Utils;
using SharedUI.Analytics.Extensions;
using SharedUI.Common;
using SharedUI.Factory;
using SharedUI.JsInterop.Checkout;
using SharedUI.Services;
using SharedUI.Services.Checkout;
using SharedUI.Services.Contact;
using SharedUI.Services.Footer;
using SharedUI.Services.Header;
using SharedUI.Services.Subscription;
using SharedUI.Utils;

namespace SharedUI.Extensions
{
    public static class DependencyInjectionsExtension
    {
        /// <summary>
        /// Browser entry point. The base address comes from the WebAssembly host, and BusinessId is
        /// left unset, unlike the app path.
        /// </summary>
        public static IServiceCollection AddWebDependecies(this IServiceCollection services, WebAssemblyHostBuilder builder)
        {
            IRuntimeApp runtimeApp = new RuntimeApp
            {
                Platform = TelvoFen.Components.Enum.Platforms.Web,
                HostEnvironment = new Uri(builder.HostEnvironment.BaseAddress)
            };
            // The lifetime is scoped, but the factory returns the same captured object, so every
            // scope gets one shared RuntimeApp.
            services.AddScoped<IRuntimeApp>(_ => runtimeApp);
            // Both this line and the next write process-wide statics. A missing configuration key
            // keeps the current value rather than setting null.
            GeoLocation.ServiceUrl = builder.Configuration["GeoLocation"] ?? GeoLocation.ServiceUrl;
            TelvoFen.Shared.Constant.AppConfigurations.UrlS3 = builder.Configuration["Storage"] ?? TelvoFen.Shared.Constant.AppConfigurations.UrlS3;
            // The shared registrations run first. AddScoped appends, and a single-service resolve
            // uses the last registration, so the ILocalStorageService registration below is the
            // one resolved; both registrations name LocalStorageService.
            services.AddApplicationDependecies(runtimeApp);

            services.AddScoped<TelvoFen.Shared.Services.ILocalStorageService, LocalStorageService>();
            // These are web-only platform services; the app path registers no implementation of
            // these two here.
            services.AddScoped<IPlatformFunctions, WebPlatformFunctions>();
            services.AddScoped<ISpecificEventPlatform, WebEventPlatform>();

            return services;
        }

        /// <summary>
        /// Native app entry point. new Uri throws if settings.HostEnvironment is null or not an
        /// absolute URI.
        /// </summary>
        public static IServiceCollection AddAppDependecies(this IServiceCollection services, AppSettings settings)
        {
            IRuntimeApp app = new RuntimeApp
            {
                BusinessId = settings.BusinessId,
                Platform = TelvoFen.Components.Enum.Platforms.App,
                HostEnvironment = new Uri(settings.HostEnvironment)
            };

            // This is a singleton here but scoped on the web. Because the factory returns the same
            // instance either way, consumers see one RuntimeApp per container.
            services.AddSingleton<IRuntimeApp>(_ => app);

            services.AddApplicationDependecies(app);

            return services;
        }

        public static IServiceCollection AddApplicationDependecies(this IServiceCollection services, IRuntimeApp runtimeApp)
        {
            services.AddTransient<IServiceRequest, ServiceRequest>();

            // Web clients use a plain HttpClient. In the app branch each scoped client gets its
            // own handler and CookieContainer, so cookies carry across that client's requests but
            // are not shared between scopes.
            if (runtimeApp.Platform == TelvoFen.Components.Enum.Platforms.Web)
            {
                services.AddScoped(sp => new HttpClient { BaseAddress = runtimeApp.HostEnvironment });
            }
            else
            {
                services.AddScoped(sp => new HttpClient(new HttpClientHandler
                {
                    UseCookies = true,
                    CookieContainer = new System.Net.CookieContainer()
                })
                { BaseAddress = runtimeApp.HostEnvironment });
            }

            services.AddScoped<IServerConnection, ServerConnection>();

            services.AddTransient<IMonitorStatusNetwork, MonitorStatusNetwork>();

            services.AddTransient<ISync, Sync>();
        
            // Feeds are scoped, so components resolved within one scope share one instance of each
            // feed.
            services.AddScoped<IProductsFeed, ProductsFeed>();
            services.AddScoped<ICatalogFeed, CatalogFeed>();
            services.AddScoped<IOrderFeed, OrderFeed>();
            services.AddScoped<ISearchFeed, SearchFeed>();
            services.AddScoped<ICartFeed, CartFeed>();
            services.AddScoped<IWishListFeed, WishListFeed>();
            services.AddScoped<ICustomModalFeed, CustomModalFeed>();
            services.AddScoped<IAddressBookFeed, AddressBookFeed>();
            services.AddScoped<IBusinessFeed, BusinessFeed>();
            services.AddScoped<IRouteFeed, RouteFeed>();
            services.AddScoped<ICreditCardFeed, CreditCardFeed>();
            services.AddScoped<IPointsFeed, PointsFeed>();
            services.AddScoped<INotificationFeed, NotificationFeed>();
            services.AddScoped<IPagesFeed, PageFeed>();
            services.AddScoped<IPropertiesByLanguageFeed, PropertiesByLanguageFeed>();
            services.AddScoped<ICalendarsFeed, CalendarsFeed>();
            services.AddScoped<ITransferSettingsFeed, TransferSettingsFeed>();
            services.AddScoped<IBranchOfficeFeed, BranchOfficeFeed>();
            services.AddScoped<IGalleryFeed,GalleryFeed >();
            services.AddScoped<IAccountFeed, AccountFeed>();
            services.AddScoped<IUserCustomFieldFeed, UserCustomFieldFeed>();
            services.AddScoped<IMenuFeed, MenuFeed>();
            services.AddScoped<IBlogPostFeed, BlogPostFeed>();
            services.AddScoped<IGoogleFeed, GoogleFeed>();
            services.AddScoped<IWelcomeByGenderUser, WelcomeByGenderUserFeed>();
            services.AddScoped<IBranchOfficeOrderFeed, BranchOfficeOrderFeed>();
            services.AddScoped<IBusinessCustomFieldsFeed, BusinessCustomFieldsFeed>();
            services.AddScoped<IUserRateFeed, UserRateFeed>();
            services.AddScoped<ISessionFeed, SessionFeed>();
            // IMyServiceFactory is registered again as transient further down. That later
            // registration is what a single resolve returns, while an IEnumerable resolve yields
            // both.
            services.AddScoped<IMyServiceFactory, MyServiceFactory>();
            services.AddScoped<IUserReferralsFeed, UserReferralsFeed>();
            services.AddScoped<IWalletFeed, WalletFeed>();
            services.AddScoped<IS3Feed, S3Feed>();
            services.AddScoped<IBrowsingHistoryFeed, BrowsingHistoryFeed>();
            services.AddScoped<ICurrencyExchangeRateFeed, CurrencyExchangeRateFeed>();

            services.AddScoped<TelvoFen.Components.Services.ILocalizationService, TelvoFen.Shared.Services.Localization.LocalizationService>();
            services.AddTransient<ITrackingService, TrackingService>();
            services.AddScoped<CacheStrategyService>();

            services.AddScoped<TelvoFen.Shared.Services.ILocalStorageService, LocalStorageService>();
            services.AddScoped<LocalStorageCart>();
            services.AddScoped<LocalStorageProduct>();
            services.AddScoped<LocaStorageWishList>();
            services.AddScoped<LocalStorageCustomModal>();
            services.AddScoped<LocalStorageCatalog>();
            services.AddScoped<LocalStorageBusiness>();
            services.AddScoped<LocalStorageUser>();
            services.AddScoped<LocalStorageBranchOffice>();
            services.AddScoped<LocalStorageGallery>();
            services.AddScoped<LocalStoragePages>();

            services.AddScoped<IAddToCartEvents, AddToCartEvents>();
            services.AddScoped<IAddressEvents, Events.AddressEvents>();
            services.AddScoped<ICart, Cart>();
            services.AddScoped<IWishList, WishList>();
            services.AddScoped<IApplication, Application>();
            services.AddScoped<ICheckoutData, CheckoutData>();
            services.AddScoped<IOrderData, OrderData>();
            services.AddSingleton<IScriptsLoader, ScriptsLoader>();
            services.AddSingleton<IEncryptProvider, EncryptProvider>();
            services.AddScoped<IMcToast, McToast>();
            services.AddScoped<IGoogleReCaptchaJSInterop, GoogleReCaptchaJSInterop>();
            services.AddScoped<IShareLink, ShareLink>();

            
            // ContactModel is one instance per scope. SubscriptionFormModel is transient under
            // both the interface and the class, so each resolve, by either, creates a new,
            // unshared instance.
            services.AddScoped<Models.ContactModel>();
            services.AddTransient<ISubscriptionFormModel, Models.SubscriptionFormModel>();
            services.AddTransient<Models.SubscriptionFormModel>();

            services.AddTransient<IJsInteropCheckout, JsInteropCheckout>();
            services.AddTransient<IMyServiceFactory, MyServiceFactory>();

            services.AddTransient<ICheckoutService, CheckoutService>();
            services.AddTransient<ISubscriptionService, SubscriptionService>();
            services.AddTransient<IContactService, ContactService>();

            services.AddScoped<IHeaderService, HeaderService>();
            services.AddScoped<IFooterService, FooterService>();

            // This is an open generic: ITimeKeeper<X> resolves to TimeKeeper<X> for any X, with
            // one instance per X per scope.
            services.AddScoped(typeof(ITimeKeeper<>), typeof(TimeKeeper<>));
            services.AddScoped<IClipboardService, TelvoFen.Device.Utils.ClipboardService>();
            services.AddTransient<TelvoFen.Components.Utils.AdaptivePropertiesListener>();
            services.AddScoped<INotifications, TelvoFen.Device.Utils.Notifications>();
            services.AddScoped<IDeviceInfo, DeviceInfo>();

            services.AddSingleton<SharedUI.Utils.Print.IPrintService, SharedUI.Utils.Print.JsPrintService>();

            services.AddSingleton<TelvoFen.Components.Utils.IMessagingCenter, TelvoFen.Components.Utils.MessagingCenter>();

            services.AddTransient<TelvoFen.Components.ElementProperties.IGoogleRecaptcha, GoogleRecaptcha>();

            services.AddScoped<IPrevSearchViewModel, PrevSearchViewModel>();
            services.AddScoped<IInfoUser, InfoUser>();
            services.AddScoped<IStartup, Startup>();
            services.AddScoped<ISecurityLogin, TelvoFen.Shared.Models.Account.SecurityLogin>();

            services.AddScoped<IPreviewComponentsViewModel, ViewModel.PreviewComponentsViewModel>();

            // These settings are singletons, so values set on them are visible from every scope.
            services.AddSingleton<IBusinessSettings, BusinessSettings>();
            services.AddSingleton<IBranchOfficeSettings, TelvoFen.Shared.Settings.BranchOfficeSettings>();
            services.AddScoped<CompressUtil>();

            services.AddAnalytics("", "", "", "", false);

            // Blazor's authorization components read the authentication state from this provider.
            services.AddScoped<AuthenticationStateProvider, CustomAuthenticationStateProvider>();

            // These are typed clients. Each view model is transient and receives an HttpClient
            // from IHttpClientFactory under its own name, with the same base address. They don't
            // use the cookie handler registered above.
            services.AddHttpClient<ILoginViewModel, LoginViewModel>("EvritorPWA", client => client.BaseAddress = runtimeApp.HostEnvironment);
            services.AddHttpClient<IForgotPasswordViewModel, ForgotPasswordViewModel>("EvritorPWA_ForgotPassword", client => client.BaseAddress = runtimeApp.HostEnvironment);
            services.AddHttpClient<IRecoveryPasswordViewModel, RecoveryPasswordViewModel>("EvritorPWA_RecoveryPassword", client => client.BaseAddress = runtimeApp.HostEnvironment);
            services.AddHttpClient<IRegisterViewModel, RegisterViewModel>("EvritorPWA_Register", client => client.BaseAddress = runtimeApp.HostEnvironment);
      
            return services;
        }
      
    }
}

using AppStore_40.Persistence.Sqlite;
using AppStore_40.Platforms.Android.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Firebase.CloudMessaging;
using SharedUI.Extensions;
using SharedUI.Services;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.App;

namespace AppStore_40
{
    /// <summary>
    /// The app's composition: the shared app services of 005, with the Android app's own SQLite storage,
    /// platform events and push messaging in place of the web ones.
    /// </summary>
    public static class MauiProgram
    {
        public static IServiceProvider CreateMauiApp()
        {
            // The settings shipped in the app (appsettings.json); STORE_-prefixed environment variables override them.
            IConfiguration configuration = new ConfigurationBuilder()
                .AddJsonStream(typeof(MauiProgram).Assembly.GetManifestResourceStream("AppStore_40.appsettings.json"))
                .AddEnvironmentVariables("STORE_")
                .Build();
            var settings = new AppSettings
            {
                BusinessId = configuration["BusinessId"],
                HostEnvironment = configuration["HostEnvironment"]
            };

            var services = new ServiceCollection();
            services.AddSingleton(configuration);
            services.AddMauiBlazorWebView();
            services.AddAppDependecies(settings);

            services.AddSingleton(new SqliteConnectionService(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "StoreDB.db")));
            services.AddScoped<ILocalStorageService, Services.LocalStorageService>();
            services.AddScoped<ISpecificEventPlatform, AndroidEventPlatform>();
            services.AddSingleton(CrossFirebaseCloudMessaging.Current);
            // AddAppDependecies registers none; the components' links (LinkComponent) need one.
            services.AddScoped<IPlatformFunctions, WebPlatformFunctions>();

            return services.BuildServiceProvider();
        }
    }
}

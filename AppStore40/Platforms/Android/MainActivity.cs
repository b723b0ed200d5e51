using Android.App;
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace AppStore_40
{
    [Activity(Label = "Tienda Ejemplo", MainLauncher = true)]
    public class MainActivity : Activity
    {
        /// <summary>
        /// The services of the app's web view.
        /// </summary>
        public IServiceProvider Services { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Microsoft.Maui.ApplicationModel.Platform.Init(this, savedInstanceState);

            Services = MauiProgram.CreateMauiApp().CreateScope().ServiceProvider;

            Services.GetRequiredService<ISpecificEventPlatform>().RegisterApp();
            // Sets INotifications.Instance and AppConfigurations.InitializedApp, and routes the notification that started the app.
            Services.GetRequiredService<INotifications>().Register();
        }

        /// <summary>
        /// What the app's root component does once the web view has loaded it: the shared business feed
        /// reads the business from the API only in the browser, so the app hands it in, then starts.
        /// </summary>
        public async Task StartAsync()
        {
            var businessId = Services.GetRequiredService<IRuntimeApp>().BusinessId;
            var startup = Services.GetRequiredService<IStartup>();
            startup.SetPersistanceBusiness(await Services.GetRequiredService<IServiceRequest>()
                .PostAsJsonAsync<BusinessSettings>($"api/Business/GetBusinessByURL/{businessId}", null));
            await startup.LoadInitializeData(businessId);
        }
    }
}

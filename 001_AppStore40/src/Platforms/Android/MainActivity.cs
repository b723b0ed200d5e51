using Android.App;
using Android.OS;
using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Shared.Services;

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
    }
}

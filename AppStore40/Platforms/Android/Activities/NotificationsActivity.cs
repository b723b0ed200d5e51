/*
 * Handles taps on posted notifications. It copies the intent's CommandId and Value extras into
 * AppConfigurations, then asks the running notification handler to process them. When the app is
 * not initialized or no handler exists, it launches MainActivity instead.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Constant;

namespace AppStore_40.Platforms.Android.Activities
{
   [Activity(Label = "Notificaciones")]
    public class NotificationsActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Window.RequestFeature(WindowFeatures.NoTitle);
            // Finish only schedules the close, so the rest of OnCreate still runs and this
            // activity never shows its own screen.
            Finish();

            // A missing key yields an empty string, and missing extras yield null.
            AppConfigurations.NotificationType = Intent.Extras?.GetString("CommandId", "");
            AppConfigurations.NotificationValue = Intent.Extras?.GetString("Value", "");

            if (AppConfigurations.InitializedApp && INotifications.Instance != null)
            {
                INotifications.Instance.ProcessNotification();
            }
            else
            {
                StartActivity(new Intent(this, typeof(MainActivity)));
            }
        }
    }
}

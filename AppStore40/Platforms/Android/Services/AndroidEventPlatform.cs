/*
 * Connects the app to Firebase Cloud Messaging on Android and turns incoming data messages into
 * system notifications. Once RegisterApp runs, AndroidEventPlatform waits for the startup
 * service's ready event and then hands the current FCM token to the notifications service.
 * MyFirebaseMessagingService parses each message into a CustomDataNotification and checks it
 * against the user stored in the local SQLite database. It then builds a notification whose
 * content and tap action depend on TypeNotification, and posts it. Tapping the notification opens
 * NotificationsActivity with the type and value as extras.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AppStore_40.Persistence.Model;
using Firebase.Messaging;
using AndroidX.Core.App;
using Newtonsoft.Json;
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models.PushNotifications;
using TelvoFen.Shared.Services;
using Plugin.Firebase.CloudMessaging;
using SQLite;

namespace AppStore_40.Platforms.Android.Services
{
    /// <summary>
    /// Android implementation of ISpecificEventPlatform; it keeps the services needed to report the
    /// push token once startup is ready.
    /// </summary>
    public class AndroidEventPlatform : ISpecificEventPlatform
    {
        private readonly IStartup _startup;
        private readonly INotifications _notifications;
        private readonly IFirebaseCloudMessaging _firebaseCloudMessaging;
        private readonly IDeviceInfo _deviceInfo;

        public AndroidEventPlatform(IStartup startup
            , IDeviceInfo deviceInfo
            , INotifications notifications
            , IFirebaseCloudMessaging firebaseCloudMessaging)
        {
            _deviceInfo = deviceInfo;
            _notifications = notifications;
            _startup = startup;
            _firebaseCloudMessaging = firebaseCloudMessaging;
        }

        /// <summary>
        /// Must run before the startup service raises OnReadyRequiredService, otherwise the token
        /// handler is never attached. Calling it twice attaches the handler twice, so the token is
        /// reported twice.
        /// </summary>
        public void RegisterApp()
        {
            _deviceInfo.Platform = DeviceInfo.Platform.ToString();
            _startup.OnReadyRequiredService += StartupOnReadyPages;
            SetThemeColor();
        }

        void SetThemeColor()
        {

        }
        /// <summary>
        /// Because this is async void, callers cannot await it or observe failures; any error from
        /// the share sheet is caught and only written to the console.
        /// </summary>
        public async void Share(string link)
        {
            try
            {
                await Microsoft.Maui.ApplicationModel.DataTransfer.Share.RequestAsync(link);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al compartir enlace: " + ex.Message);
            }

        }

        /// <summary>
        /// Runs when startup signals ready, fetches the FCM token and passes it to
        /// INotifications.onRefreshToken. Any failure is swallowed, and then no token is reported.
        /// </summary>
        private async void StartupOnReadyPages(object? sender, EventArgs e)
        {
            try
            {
                var token = await _firebaseCloudMessaging.GetTokenAsync();
                _notifications.onRefreshToken(token);
            }
            catch (Exception ex)
            {

            }
        }
    }

    /// <summary>
    /// Exported service registered for the Firebase messaging intent, so incoming FCM messages are
    /// delivered to OnMessageReceived.
    /// </summary>
    [Service(Exported = true)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class MyFirebaseMessagingService : FirebaseMessagingService
    {
        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);

            try
            {

                // Copies the message's key/value data into a plain dictionary so it can be counted
                // and serialized.
                var myData = message.Data.ToDictionary(data => data.Key, data => data.Value);
                // Two payload shapes are accepted. With exactly one data entry, that entry's value
                // is itself the notification JSON, e.g. {"payload": "{...}"}. With any other
                // count, including zero, the whole map is re-serialized to JSON, so its keys are
                // matched to CustomDataNotification's property names.
                var dataResult = myData.Count == 1
                     ? JsonConvert.DeserializeObject<CustomDataNotification>(myData.FirstOrDefault().Value ?? string.Empty)
                     : JsonConvert.DeserializeObject<CustomDataNotification>(JsonConvert.SerializeObject(message.Data.ToDictionary(data => data.Key, data => data.Value)));

                // A null result means there is nothing to show. Any exception here or inside
                // ShowNotification lands in the catch below, and no notification is posted.
                if (dataResult == null)
                {
                    return;
                }

                ShowNotification(dataResult);
            }
            catch (Exception ex)
            {

            }

        }

        // Builds and posts one notification in this order: tap intent, random ID, user check,
        // type-specific content, optional image, channel, then Notify. An early return at the user
        // checks posts nothing.
        public void ShowNotification(CustomDataNotification receivedNotification)
        {
            global::Android.App.NotificationManager notificationManager = (global::Android.App.NotificationManager)GetSystemService(NotificationService);
            Intent activityIntent;
            var icon = Resource.Mipmap.appicon_round;
            // Default tap target; the Customized branch may replace it when the app is not
            // initialized.
            activityIntent = new Intent(Microsoft.Maui.ApplicationModel.Platform.AppContext, typeof(Platforms.Android.Activities.NotificationsActivity));

            Random notificationID = new Random();
            // Next(4, 2000) gives 4 to 1999. The same number serves as the notification ID and the
            // PendingIntent request code, so notifications with different numbers stay separate
            // and keep their own extras, while a repeated number replaces the earlier one.
            int idNotification = notificationID.Next(4, 2000); // Identificador de la notificación

            // The signed-in user comes from the local database; with no stored user, no
            // notification is shown.
            UserAccountDTO? userInfo = GetUserSettings();
            if (userInfo is null)
            {
                return;
            }
            // Shown only when addressed to this user's Id or to everyone; because UserId is
            // upper-cased first, "broadcast" matches in any letter case.
            if (userInfo.Id != receivedNotification.UserId && receivedNotification.UserId?.ToUpper()?.Equals("BROADCAST") != true)
            {
                return;
            }
            // These extras are what NotificationsActivity copies into AppConfigurations when the
            // notification is tapped.
            activityIntent.PutExtra("CommandId", receivedNotification.TypeNotification);
            activityIntent.PutExtra("Value", receivedNotification.Value);

            // On Android 12 (API S) and later a PendingIntent must declare mutability, so it is
            // Immutable, with UpdateCurrent refreshing the extras of a matching intent. Older
            // versions use OneShot, which lets the intent fire for one tap only.
            PendingIntent pendingIntent = PendingIntent.GetActivity(Microsoft.Maui.ApplicationModel.Platform.AppContext, idNotification, activityIntent, OperatingSystem.IsAndroidVersionAtLeast((int)BuildVersionCodes.S) ? PendingIntentFlags.Immutable | PendingIntentFlags.UpdateCurrent : PendingIntentFlags.OneShot, new Bundle());

            // Common settings for every type. The channel ID must match the channel created below
            // on Android 8 and later, and the Info set here can be overwritten by later branches.
            NotificationCompat.Builder builder = new NotificationCompat.Builder(this, "Notifications_General")
                            .SetDefaults((int)NotificationDefaults.All)
                            .SetWhen(receivedNotification.When)
                            .SetSmallIcon(icon)
                            .SetPriority(receivedNotification.Priority)
                            .SetColor(AndroidX.Core.Content.ContextCompat.GetColor(this, Resource.Color.colorPrimary))
                            .SetContentInfo(receivedNotification.Info)
                            .SetAutoCancel(true);


            // Each known TypeNotification fills in title, text, style, action and group. An
            // unknown type keeps only the common settings, so it is still posted but has no title
            // and no tap action.
            switch (receivedNotification.TypeNotification)
            {
                // Value must hold JSON for a PickerInformation. When Title or BigText is blank,
                // default text is built from its Username, Email and PhoneNumber; if Value does
                // not parse, the exception aborts the whole notification.
                case "AssignmentOrder":
                    var valueAssignment = JsonConvert.DeserializeObject<PickerInformation>(receivedNotification.Value);
                    builder.SetContentIntent(pendingIntent)
                        .SetContentTitle(String.IsNullOrEmpty(receivedNotification.Title?.Trim()) ? "Tu orden ha sido asignada" : receivedNotification.Title)
                        .SetContentText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim() ) ? string.Format("Tu orden ha sido asignada a {0}, correo: {1}, teléfono: {2}. Si tienes alguna duda puedes ponerte en contacto con nosotros.",  valueAssignment.Username, valueAssignment.Email, valueAssignment.PhoneNumber) : receivedNotification.BigText)
                        .SetTicker(receivedNotification.Ticker)
                        .SetStyle(new NotificationCompat.BigTextStyle().BigText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? string.Format("Tu orden ha sido asignada a {0}, correo: {1}, teléfono: {2}. Si tienes alguna duda puedes ponerte en contacto con nosotros.",  valueAssignment.Username,valueAssignment.Email, valueAssignment.PhoneNumber) : receivedNotification.BigText))
                        .AddAction(Resource.Mipmap.show, "Ver orden", pendingIntent)
                        .SetGroup("AssignmentOrder");
                    break;
                // Same layout as AssignmentOrder with reassignment wording. It uses the
                // AssignmentOrder group too, so both kinds bundle together.
                case "ReAssignmentOrder":
                    var valueReassignment = JsonConvert.DeserializeObject<PickerInformation>(receivedNotification.Value);
                    builder.SetContentIntent(pendingIntent)
                        .SetContentTitle(String.IsNullOrEmpty(receivedNotification.Title?.Trim()) ? "Tu orden ha sido reasignada" : receivedNotification.Title)
                        .SetContentText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? string.Format("Tu orden ha sido reasignada a {0}, correo: {1}, teléfono: {2}. Si tienes alguna duda puedes ponerte en contacto con nosotros.", valueReassignment.Username, valueReassignment.Email, valueReassignment.PhoneNumber) : receivedNotification.BigText)
                        .SetTicker(receivedNotification.Ticker)
                        .SetStyle(new NotificationCompat.BigTextStyle().BigText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? string.Format("Tu orden ha sido reasignada a {0}, correo: {1}, teléfono: {2}. Si tienes alguna duda puedes ponerte en contacto con nosotros.", valueReassignment.Username, valueReassignment.Email, valueReassignment.PhoneNumber) : receivedNotification.BigText))
                        .AddAction(Resource.Mipmap.show, "Ver orden", pendingIntent)
                        .SetGroup("AssignmentOrder");
                    break;


                // Value is not parsed here; fixed fallback texts cover a blank Title or BigText,
                // and the action button uses the card icon.
                case "RequestNewPaymentMethod":
                    builder.SetContentIntent(pendingIntent)
                    .SetContentTitle(String.IsNullOrEmpty(receivedNotification.Title?.Trim()) ? "Error procesando pago" : receivedNotification.Title)
                    .SetContentText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? "`Lo sentimos, tu pago no pudo ser procesado. Para completar tu pedido actualiza o cambia el método de pago" : receivedNotification.BigText)
                    .SetTicker(receivedNotification.Ticker)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? "`Lo sentimos, tu pago no pudo ser procesado. Para completar tu pedido actualiza o cambia el método de pago" : receivedNotification.BigText))
                    .AddAction(Resource.Mipmap.itemcreditcard, "Actualizar método de pago", pendingIntent)
                    .SetGroup("UpdatePaymentDetail");
                    break;

                // Built like RequestNewPaymentMethod and shares the UpdatePaymentDetail group with
                // it.
                case "UpdatePaymentMethod":
                    builder.SetContentIntent(pendingIntent)
                    .SetContentTitle(String.IsNullOrEmpty(receivedNotification.Title?.Trim()) ? "Actualización de método de pago" : receivedNotification.Title)
                    .SetContentText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? "Hemos actualizado tu forma de pago. Ingresa los datos necesarios para completar tu pedido." : receivedNotification.BigText)
                    .SetTicker(receivedNotification.Ticker)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? "Hemos actualizado tu forma de pago. Ingresa los datos necesarios para completar tu pedido." : receivedNotification.BigText))
                    .AddAction(Resource.Mipmap.itemcreditcard, "Añadir información de pago", pendingIntent)
                    .SetGroup("UpdatePaymentDetail");
                    break;

                // Value is split on '|': part 0 names the order and part 1 the new status, so
                // "A12|Shipped" yields order 'A12' and status 'Shipped' in the fallback text.
                case "OrderStatusChange":
                    builder.SetContentIntent(pendingIntent)
                    .SetContentTitle(String.IsNullOrEmpty(receivedNotification.Title?.Trim()) ? "Cambio de estado de orden" : receivedNotification.Title)
                    .SetContentText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? $"El estado de tu orden '{receivedNotification.Value.SplitOrEmpty('|', 0)}' a cambiado a '{receivedNotification.Value.SplitOrEmpty('|', 1) ?? receivedNotification.Value.SplitOrEmpty('|', 1)}'" : receivedNotification.BigText)
                    .SetTicker(receivedNotification.Ticker)
                    .SetStyle(new NotificationCompat.BigTextStyle().BigText(String.IsNullOrEmpty(receivedNotification.BigText?.Trim()) ? $"El estado de tu orden '{receivedNotification.Value.SplitOrEmpty('|', 0)}' a cambiado a '{receivedNotification.Value.SplitOrEmpty('|', 1) ?? receivedNotification.Value.SplitOrEmpty('|', 1)}'" : receivedNotification.BigText))
                    .AddAction(Resource.Mipmap.show, "Ver orden", pendingIntent)
                    .SetGroup("UpdateGroup");
                    break;

                // Payload fields are used directly with no fallbacks: ContentText becomes the
                // sub-text and BigText the expanded body. No group is set.
                case "OrderCanceled":
                    builder.SetContentIntent(pendingIntent)
                     .SetContentTitle(receivedNotification.Title)
                     .SetSubText(receivedNotification.ContentText)
                     .SetStyle(new NotificationCompat.BigTextStyle().BigText(receivedNotification.BigText))
                     .SetTicker(receivedNotification.Ticker)
                     .SetContentInfo(receivedNotification.Info)
                     .AddAction(Resource.Mipmap.show, "Ver orden", pendingIntent);
                    break;

                // Title and info come straight from the payload. The expanded body, sub-text and
                // content text are added only when they are non-blank.
                case "Reschedule":
                    builder.SetContentIntent(pendingIntent)
                    .SetTicker(receivedNotification.Ticker)
                    .SetContentTitle(receivedNotification.Title)
                    .SetContentInfo(receivedNotification.Info);
                    if (!String.IsNullOrEmpty(receivedNotification.BigText?.Trim()))
                    {
                        builder.SetStyle(new NotificationCompat.BigTextStyle().BigText(receivedNotification.BigText));
                    }
                    if (!String.IsNullOrEmpty(receivedNotification.SubText?.Trim()))
                    {
                        builder.SetSubText(receivedNotification.SubText);
                    }
                    // Breaking early here only skips the content text; the notification is still
                    // posted after the switch.
                    if (String.IsNullOrEmpty(receivedNotification.ContentText?.Trim()))
                    {
                        break;
                    }
                    builder.SetContentText(receivedNotification.ContentText);

                    break;

                // Fully payload-driven like Reschedule, but with a different tap target when the
                // app has not been initialized.
                case "Customized":
                    builder.SetContentIntent(pendingIntent)
                    .SetTicker(receivedNotification.Ticker)
                    .SetContentTitle(receivedNotification.Title)
                    .SetContentInfo(receivedNotification.Info);

                    // Before initialization, a tap opens MainActivity directly instead of
                    // NotificationsActivity, so no type or value is carried. ClearTop removes any
                    // activities above an existing MainActivity.
                    if (!AppConfigurations.InitializedApp)
                    {
                        Intent backProcessIntent = new Intent(this, typeof(MainActivity));
                        backProcessIntent.AddFlags(ActivityFlags.ClearTop);//Bring to front
                        // A fresh random request code keeps this intent apart from the one built
                        // earlier. Immutable is used here on every Android version.
                        builder.SetContentIntent(PendingIntent.GetActivity(this, new Random().Next(4, 2000), backProcessIntent, PendingIntentFlags.Immutable));
                    }

                    if (!String.IsNullOrEmpty(receivedNotification.BigText?.Trim()))
                    {
                        builder.SetStyle(new NotificationCompat.BigTextStyle().BigText(receivedNotification.BigText));
                    }
                    if (!String.IsNullOrEmpty(receivedNotification.SubText?.Trim()))
                    {
                        builder.SetSubText(receivedNotification.SubText);
                    }
                    if (!String.IsNullOrEmpty(receivedNotification.ContentText?.Trim()))
                    {
                        builder.SetContentText(receivedNotification.ContentText);
                    }
                    break;
            }

            // When IsS3 is set, UrlImage is treated as a key appended to the S3 base address;
            // otherwise it must already be a full URL.
            if (receivedNotification.HasImage)
            {
                // Iniciando la descarga de la imagen
                var urlLoad = !receivedNotification.IsS3
                    ? receivedNotification.UrlImage
                    : "https://s3.amazonaws.com/" + receivedNotification.UrlImage;

                // The image is downloaded inline, so posting waits for the network. A failed
                // download leaves the notification without an image.
                global::Android.Graphics.Bitmap image = GetImage(urlLoad);
                if (image != null)
                {
                    builder.SetLargeIcon(image);
                    // A builder keeps only its last style, so the picture style replaces any
                    // big-text style set in the switch.
                    builder.SetStyle(new NotificationCompat.BigPictureStyle().BigPicture(image));
                }
            }
            // Creating the channel on every message is harmless: Android keeps an existing
            // channel's settings and only updates its name and description.
            if (OperatingSystem.IsAndroidVersionAtLeast((int)BuildVersionCodes.O))
            {
                //Si es mayor a android 8 se debe definir canal de notificación
                var name = "Tienda Ejemplo";
                var description = "Notificaciones";
                NotificationChannel channel = new NotificationChannel("Notifications_General", name, NotificationImportance.High)
                {
                    Description = description,
                };
                // Pattern in milliseconds: wait 0, vibrate 1000, pause 500, vibrate 1000.
                channel.SetVibrationPattern(new long[] { 0, 1000, 500, 1000 });
                channel.EnableLights(true);
                channel.EnableVibration(true);
                notificationManager.CreateNotificationChannel(channel);
                builder.SetChannelId("Notifications_General");
            }
          
            // Posting with an ID that is already shown replaces that notification.
            notificationManager.Notify(idNotification, builder.Build());
        }

        // Reads the stored user from StoreDB.db in the app data folder. It uses its own
        // synchronous connection, separate from SqliteConnectionService's static async one, and
        // returns null on any error.
        public UserAccountDTO? GetUserSettings()
        {
            try
            {
                // Sets up the SQLite native provider before the first connection is opened.
                SQLitePCL.Batteries.Init();
                string dbName = "StoreDB.db";
                var localFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                var dbPath = Path.Combine(localFolder, dbName);


                using SQLiteConnection conn = new SQLiteConnection(dbPath, true);


                // The user is kept in the LocalStorageTable row named "_claim".
                var _claim = conn.Table<LocalStorageTable>().Select(_user => _user).FirstOrDefault(x => x.Name == "_claim");
                // The row's Value is JSON for a UserAccountDTO. If the row is missing,
                // deserializing null throws and the catch below returns null.
                return System.Text.Json.JsonSerializer.Deserialize<UserAccountDTO>(_claim?.Value);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Metodo para descargar una imagen y retornarla como Bitmap
        /// </summary>
        global::Android.Graphics.Bitmap? GetImage(string urlImage)
        {
            // Opens the URL and decodes the stream into a bitmap. It returns null if the download
            // or decode throws, and DecodeStream itself also returns null for data that is not an
            // image.
            global::Android.Graphics.Bitmap? image = null;

            try
            {
                //Inicio bajar imagen
                var connection = new Java.Net.URL(urlImage).OpenConnection();
                // The stream is disposed when the try block exits, after decoding.
                using var imageBytes = connection.InputStream;
                
                image = global::Android.Graphics.BitmapFactory.DecodeStream(imageBytes);
                (connection as Java.Net.HttpURLConnection)?.Disconnect();
                //Fin descargar imagen

            }
            catch (Exception ex)
            {
                Console.WriteLine("Error al descargar imagen: " + ex.Message);
            }
            return image;
        }
    }
}

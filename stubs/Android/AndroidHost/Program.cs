// Plays the Android host for AppStore40: the system starting MainActivity, Firebase handing the
// push token and delivering push messages, the user tapping a notification and sharing a link.
// Prints what the app does at each step.
//   dotnet run --project stubs/Android/AndroidHost
// The app's start-up asks the store's API (its setting HostEnvironment, http://127.0.0.1:5080/ unless
// STORE_HostEnvironment says otherwise, started with `dotnet run --project stubs/StoreApi`; STORE_BusinessId
// names the business); if the start-up does not finish, the host says why and the rest still runs.
using Android.App;
using Android.Content;
using AppStore_40;
using AppStore_40.Platforms.Android.Services;
using Firebase.Messaging;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Plugin.Firebase.CloudMessaging;
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;

// The app's private files: a fresh folder for each run (ApplicationData is $XDG_CONFIG_HOME on Linux).
var appData = Path.Combine(Path.GetTempPath(), "AndroidHost-appdata");
if (Directory.Exists(appData))
    Directory.Delete(appData, true);
Directory.CreateDirectory(appData);
// On Android the system gives the app its private files folder; here XDG_CONFIG_HOME points
// ApplicationData at a freshly emptied temp folder, so each run starts without a StoreDB.db.
Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);

Console.WriteLine("== The system starts MainActivity");
// Launch builds MainActivity by reflection and runs only OnCreate, while Android would go on to
// call OnStart and OnResume.
var main = (MainActivity)Activity.Launch(new Intent(null, typeof(MainActivity)));
var services = main.Services;
Console.WriteLine($"InitializedApp = {AppConfigurations.InitializedApp}, INotifications.Instance = {INotifications.Instance?.GetType().FullName}");
Console.WriteLine($"ILocalStorageService = {services.GetRequiredService<ILocalStorageService>().GetType().FullName}");
Console.WriteLine($"ISpecificEventPlatform = {services.GetRequiredService<ISpecificEventPlatform>().GetType().FullName}");
Console.WriteLine($"IDeviceInfo.Platform = {services.GetRequiredService<IDeviceInfo>().Platform}");

Console.WriteLine();
Console.WriteLine("== SQLite storage: the signed-in user is kept as _claim");
var storage = services.GetRequiredService<ILocalStorageService>();
await storage.SetItem("_claim", new UserAccountDTO { Id = "user-1001" }, true);
using (var other = services.GetRequiredService<IServiceScopeFactory>().CreateScope())
{
    // A new scope has an empty cache, so this reads the row back from StoreDB.db.
    var fromDb = await other.ServiceProvider.GetRequiredService<ILocalStorageService>().GetItemAsync<UserAccountDTO>("_claim", true);
    Console.WriteLine($"stored in {Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "StoreDB.db")}");
    Console.WriteLine($"read back from the database: _claim.Id = {fromDb?.Id}");
}
Console.WriteLine($"cache keys: {string.Join(", ", storage.GetCacheKeys())}");

Console.WriteLine();
Console.WriteLine("== Push token: the app's start-up is ready, the token goes to INotifications.onRefreshToken");
var startup = services.GetRequiredService<IStartup>();
try
{
    await main.StartAsync();
}
catch (Exception ex)
{
    Console.WriteLine($"start-up did not finish: {ex.GetType().Name} in {ex.TargetSite?.DeclaringType?.Name}.{ex.TargetSite?.Name}: {ex.Message}");
}
var token = await CrossFirebaseCloudMessaging.Current.GetTokenAsync();
Console.WriteLine($"Firebase token: {token}");
string kept = null;
for (var i = 0; i < 50 && kept != token; i++)
{
    kept = await storage.GetItemAsync<string>("NotificationToken");
    if (kept != token)
        await Task.Delay(100);
}
Console.WriteLine($"token kept by the app: {kept ?? "(none)"}");

Console.WriteLine();
Console.WriteLine("== Firebase delivers push messages to MyFirebaseMessagingService");
// Android creates the messaging service itself when a push arrives; here one instance is made
// directly, and each message is handed to OnMessageReceived by hand.
var messaging = new MyFirebaseMessagingService();
var notificationManager = (NotificationManager)messaging.GetSystemService(Context.NotificationService);

void Deliver(string what, Dictionary<string, string> data)
{
    var before = notificationManager.Shown.Count;
    messaging.OnMessageReceived(new RemoteMessage(data));
    Console.WriteLine(notificationManager.Shown.Count > before ? $"{what}: shown" : $"{what}: not shown");
    if (notificationManager.Shown.Count > before)
    {
        var (id, n) = notificationManager.Shown[^1];
        Console.WriteLine($"  [{id}] {n.ContentTitle}");
        Console.WriteLine($"  text: {n.ContentText}");
        if (!string.IsNullOrEmpty(n.BigText)) Console.WriteLine($"  big text: {n.BigText}");
        if (!string.IsNullOrEmpty(n.SubText)) Console.WriteLine($"  sub text: {n.SubText}");
        Console.WriteLine($"  channel: {n.ChannelId}, group: {n.Group}, actions: {string.Join(", ", n.Actions.Select(a => a.Title))}");
        Console.WriteLine($"  on tap: {n.ContentIntent?.Intent.Type.Name} (CommandId={n.ContentIntent?.Intent.Extras?.GetString("CommandId", "")}, Value={n.ContentIntent?.Intent.Extras?.GetString("Value", "")})");
    }
}

Deliver("order status change for user-1001", new Dictionary<string, string>
{
    ["UserId"] = "user-1001",
    ["TypeNotification"] = "OrderStatusChange",
    ["Value"] = "ORD-2001|Enviado",
    ["When"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
    ["Priority"] = "1",
    ["HasImage"] = "false"
});
Deliver("order status change for another user", new Dictionary<string, string>
{
    ["UserId"] = "user-2002",
    ["TypeNotification"] = "OrderStatusChange",
    ["Value"] = "ORD-2002|Enviado"
});
Deliver("broadcast, sent as one JSON value", new Dictionary<string, string>
{
    ["data"] = "{\"UserId\":\"BROADCAST\",\"TypeNotification\":\"Customized\",\"Title\":\"Ofertas de la semana\",\"ContentText\":\"Hasta 30% en productos seleccionados\",\"Value\":\"\"}"
});

Console.WriteLine();
Console.WriteLine("== The user taps the order notification");
var navigation = services.GetRequiredService<NavigationManager>();
var tapped = notificationManager.Shown[0].Notification.ContentIntent.Send();
Console.WriteLine($"{tapped.GetType().Name} finished: {tapped.IsFinishing}, started: {(tapped.StartedActivities.Count == 0 ? "nothing" : string.Join(", ", tapped.StartedActivities.Select(i => i.Type.Name)))}");
Console.WriteLine($"the app is now at {navigation.Uri}");

Console.WriteLine();
Console.WriteLine("== The user shares the page the app is at, as the header's share button does");
var link = $"{services.GetRequiredService<IRuntimeApp>().HostEnvironment.ToString().TrimEnd('/')}/{navigation.ToBaseRelativePath(navigation.Uri)}";
services.GetRequiredService<ISpecificEventPlatform>().Share(link);
Console.WriteLine($"share sheet opened with: {string.Join(", ", Share.Requests)}");

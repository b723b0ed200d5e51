/*
 * Checks the Android app host through one fixture shared by the whole AndroidAppCollection. Each
 * test launches the app and resolves its services from the launched object. The tests cover values
 * stored and then read by a fresh DI scope, the push token kept after start-up, the filtering and
 * drawing of incoming pushes by the signed-in user, and navigation from a tapped notification.
 * xUnit shares the fixture across the collection, so each test writes the storage it relies on,
 * such as "_claim", before acting.
 */
using Android.App;
using Android.Content;
using AppStore_40.Platforms.Android.Activities;
using AppStore_40.Platforms.Android.Services;
using Firebase.Messaging;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Firebase.CloudMessaging;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;

namespace Store.Tests.AppStore40;

[Collection(AndroidAppCollection.Name)]
public class AndroidAppTests
{
    private readonly AndroidAppFixture _app;

    public AndroidAppTests(AndroidAppFixture app)
    {
        _app = app;
    }

    [Fact]
    public async Task A_value_stored_by_the_app_is_read_back_from_StoreDB_by_a_fresh_storage()
    {
        var main = _app.Launch();
        await main.Services.GetRequiredService<ILocalStorageService>()
            .SetItem("round-trip", new UserAccountDTO { Id = "user-7", UserName = "Ana" });

        // A new scope's storage has an empty cache: it reads the row from the database file.
        using var fresh = main.Services.GetRequiredService<IServiceScopeFactory>().CreateScope();
        var read = await fresh.ServiceProvider.GetRequiredService<ILocalStorageService>().GetItemAsync<UserAccountDTO>("round-trip");

        // The null-conditional reads turn a missing row into (null, null) rather than an
        // exception, and the tuple checks both fields in one assertion.
        Assert.Equal(("user-7", "Ana"), (read?.Id, read?.UserName));
        // The value must reach a StoreDB.db file under the fixture's AppData folder, which is
        // where the fresh scope's read comes from.
        Assert.True(File.Exists(Path.Combine(_app.AppData, "StoreDB.db")));
    }

    [Fact]
    public async Task A_value_stored_right_after_its_removal_is_read_back_by_a_fresh_storage()
    {
        var storage = _app.Launch().Services.GetRequiredService<ILocalStorageService>();
        await storage.SetItem("removed-then-set", "old");

        // RemoveItemAsync returns void, so the removal can't be awaited and the following set is
        // issued while it may still be running; that ordering is what this test exercises.
        storage.RemoveItemAsync("removed-then-set");
        await storage.SetItem("removed-then-set", "new");
        // The pause lets background writes reach the database before a second launch opens a new
        // scope, whose storage reads from the file rather than from the first storage's cache.
        await Task.Delay(500);

        using var fresh = _app.Launch().Services.GetRequiredService<IServiceScopeFactory>().CreateScope();
        Assert.Equal("new", await fresh.ServiceProvider.GetRequiredService<ILocalStorageService>().GetItemAsync<string>("removed-then-set"));
    }

    [Fact]
    public async Task The_push_token_reaches_the_app_once_its_start_is_ready()
    {
        var main = _app.Launch();
        // The token is only expected in storage after start-up completes, so the read follows this
        // await.
        await main.StartAsync();

        var token = await main.Services.GetRequiredService<IFirebaseCloudMessaging>().GetTokenAsync();
        // Notifications.onRefreshToken keeps the token in the app's storage.
        var kept = await main.Services.GetRequiredService<ILocalStorageService>().GetItemAsync<string>("NotificationToken");

        Assert.Equal(token, kept);
    }

    [Fact]
    public async Task A_push_for_the_signed_in_user_is_shown_and_one_for_another_user_is_dropped()
    {
        var main = _app.Launch();
        // The third argument is protectLocalStorage. The pushes below are judged against this
        // "_claim" user's Id.
        await main.Services.GetRequiredService<ILocalStorageService>().SetItem("_claim", new UserAccountDTO { Id = "user-1001" }, true);
        var messaging = new MyFirebaseMessagingService();
        var shown = ((NotificationManager)messaging.GetSystemService(Context.NotificationService)).Shown;

        messaging.OnMessageReceived(OrderStatusChange("user-1001", "ORD-3001|Enviado"));
        messaging.OnMessageReceived(OrderStatusChange("user-2002", "ORD-3002|Enviado"));

        // The predicate form of Single fails on zero or on several matches, so a duplicate post of
        // the same push also fails.
        var (_, notification) = Assert.Single(shown, n => n.Notification.ContentText?.Contains("ORD-3001") == true);
        Assert.Equal("Cambio de estado de orden", notification.ContentTitle);
        Assert.Equal("El estado de tu orden 'ORD-3001' a cambiado a 'Enviado'", notification.ContentText);
        Assert.DoesNotContain(shown, n => n.Notification.ContentText?.Contains("ORD-3002") == true);
    }

    [Fact]
    public async Task A_push_whose_image_can_t_be_loaded_keeps_its_text_and_the_app_s_colour()
    {
        var main = _app.Launch();
        await main.Services.GetRequiredService<ILocalStorageService>().SetItem("_claim", new UserAccountDTO { Id = "user-1001" }, true);
        var messaging = new MyFirebaseMessagingService();
        var shown = ((NotificationManager)messaging.GetSystemService(Context.NotificationService)).Shown;
        var message = new Dictionary<string, string>(OrderStatusChange("user-1001", "ORD-3003|Enviado").Data)
        {
            ["HasImage"] = "true",
            ["UrlImage"] = new Uri(Path.Combine(_app.AppData, "missing.png")).AbsoluteUri,
        };

        messaging.OnMessageReceived(new RemoteMessage(message));

        var (_, notification) = Assert.Single(shown, n => n.Notification.ContentText?.Contains("ORD-3003") == true);
        Assert.Equal("El estado de tu orden 'ORD-3003' a cambiado a 'Enviado'", notification.BigText);
        // unchecked is needed because 0xFF512BD4 exceeds int.MaxValue; the cast keeps the same
        // ARGB bits as a negative int.
        Assert.Equal(unchecked((int)0xFF512BD4), notification.Color);
    }

    [Fact]
    public void A_tapped_order_notification_opens_the_order()
    {
        var main = _app.Launch();
        var navigation = main.Services.GetRequiredService<NavigationManager>();

        var tapped = Activity.Launch(new Intent(null, typeof(NotificationsActivity))
            .PutExtra("CommandId", "OrderStatusChange")
            .PutExtra("Value", "ORD-4001|Enviado"));

        // Only the order id before the pipe goes into the route: "ORD-4001|Enviado" leads to
        // Orders/ORD-4001, measured relative to the manager's base URI.
        Assert.Equal("Orders/ORD-4001", navigation.ToBaseRelativePath(navigation.Uri));
        Assert.True(tapped.IsFinishing);
        Assert.Empty(tapped.StartedActivities);
    }

    /// <summary>
    /// Sets the three data keys the pushes here carry: the target user, the notification type, and
    /// the order id and state joined by a pipe.
    /// </summary>
    private static RemoteMessage OrderStatusChange(string userId, string value) => new(new Dictionary<string, string>
    {
        ["UserId"] = userId,
        ["TypeNotification"] = "OrderStatusChange",
        ["Value"] = value,
    });
}

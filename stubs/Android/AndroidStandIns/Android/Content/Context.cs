// Stand-in for Android.Content.Context (Mono.Android): the system services and activity start of a context.
// The notification service is one per process, as the system's is one per device.
using Android.App;

namespace Android.Content;

public abstract class Context
{
    public const string NotificationService = "notification";

    static readonly NotificationManager notificationManager = new();

    public virtual object? GetSystemService(string name)
    {
        return name == NotificationService ? notificationManager : null;
    }

    public virtual void StartActivity(Intent intent)
    {
        Activity.Launch(intent);
    }
}

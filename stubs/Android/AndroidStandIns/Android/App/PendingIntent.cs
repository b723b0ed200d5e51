// Stand-in for Android.App.PendingIntent and Android.App.PendingIntentFlags (Mono.Android):
// an intent handed to the notification, started when the notification is tapped (Send).
using Android.Content;
using Android.OS;

namespace Android.App;

[Flags]
public enum PendingIntentFlags
{
    Immutable = 0x4000000,
    UpdateCurrent = 0x8000000,
    OneShot = 0x40000000
}

public class PendingIntent
{
    PendingIntent(Intent intent, int requestCode, PendingIntentFlags flags)
    {
        Intent = intent;
        RequestCode = requestCode;
        Flags = flags;
    }

    public Intent Intent { get; }
    public int RequestCode { get; }
    public PendingIntentFlags Flags { get; }

    public static PendingIntent GetActivity(Context? context, int requestCode, Intent intent, PendingIntentFlags flags)
    {
        return new PendingIntent(intent, requestCode, flags);
    }

    public static PendingIntent GetActivity(Context? context, int requestCode, Intent intent, PendingIntentFlags flags, Bundle? options)
    {
        return new PendingIntent(intent, requestCode, flags);
    }

    /// <summary>Starts the activity the intent names (a tap on the notification); answers the started activity.</summary>
    public Activity Send()
    {
        return Activity.Launch(Intent);
    }
}

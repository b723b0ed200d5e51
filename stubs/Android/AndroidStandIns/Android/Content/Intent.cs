// Stand-in for Android.Content.Intent and Android.Content.ActivityFlags (Mono.Android):
// which activity to start, with its extras and flags.
using Android.OS;

namespace Android.Content;

[Flags]
public enum ActivityFlags
{
    ClearTop = 0x4000000
}

public class Intent
{
    public Intent(Context? packageContext, Type type)
    {
        PackageContext = packageContext;
        Type = type;
    }

    public Context? PackageContext { get; }

    /// <summary>The activity class the intent starts.</summary>
    public Type Type { get; }

    public ActivityFlags Flags { get; private set; }

    public Bundle? Extras { get; private set; }

    public Intent PutExtra(string name, string? value)
    {
        Extras ??= new Bundle();
        Extras.PutString(name, value);
        return this;
    }

    public Intent AddFlags(ActivityFlags flags)
    {
        Flags |= flags;
        return this;
    }
}

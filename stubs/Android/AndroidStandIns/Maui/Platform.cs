// Stand-in for Microsoft.Maui.ApplicationModel.Platform on Android (Microsoft.Maui.Essentials, net10.0-android):
// the app's context, set when the first activity starts. The net10.0 build of Essentials has no AppContext.
using Android.App;
using Android.Content;
using Android.OS;

namespace Microsoft.Maui.ApplicationModel;

public static class Platform
{
    public static Context? AppContext { get; private set; }

    public static void Init(Activity activity, Bundle? bundle)
    {
        AppContext ??= activity;
    }
}

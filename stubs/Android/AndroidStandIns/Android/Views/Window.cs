// Stand-in for Android.Views.Window and Android.Views.WindowFeatures (Mono.Android): an activity's window and the features asked of it.
namespace Android.Views;

public enum WindowFeatures
{
    NoTitle = 1
}

public class Window
{
    public bool RequestFeature(WindowFeatures featureId)
    {
        return true;
    }
}

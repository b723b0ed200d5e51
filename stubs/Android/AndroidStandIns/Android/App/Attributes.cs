// Stand-in for the Android.App registration attributes (Mono.Android): ActivityAttribute, ServiceAttribute, IntentFilterAttribute.
// On Android the build writes them into AndroidManifest.xml; here they only mark the classes.
namespace Android.App;

[AttributeUsage(AttributeTargets.Class)]
public sealed class ActivityAttribute : Attribute
{
    public string? Label { get; set; }

    public bool MainLauncher { get; set; }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ServiceAttribute : Attribute
{
    public bool Exported { get; set; }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class IntentFilterAttribute : Attribute
{
    public IntentFilterAttribute(string[] actions)
    {
        Actions = actions;
    }

    public string[] Actions { get; }
}

// Stand-in for Android.App.NotificationChannel (Mono.Android): a channel's name, importance, lights and vibration.
namespace Android.App;

public class NotificationChannel
{
    public NotificationChannel(string id, string name, NotificationImportance importance)
    {
        Id = id;
        Name = name;
        Importance = importance;
    }

    public string Id { get; }
    public string Name { get; }
    public NotificationImportance Importance { get; }
    public string? Description { get; set; }
    public long[]? VibrationPattern { get; private set; }
    public bool LightsEnabled { get; private set; }
    public bool VibrationEnabled { get; private set; }

    public void SetVibrationPattern(long[] pattern)
    {
        // Unlike Android, setting a non-empty pattern here does not also turn vibration on.
        VibrationPattern = pattern;
    }

    public void EnableLights(bool lights)
    {
        LightsEnabled = lights;
    }

    public void EnableVibration(bool vibration)
    {
        VibrationEnabled = vibration;
    }
}

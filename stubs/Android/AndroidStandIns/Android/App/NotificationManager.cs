// Stand-in for Android.App.NotificationManager (Mono.Android): keeps the channels it is given
// and the notifications it is asked to show, so they can be seen.
namespace Android.App;

public class NotificationManager
{
    readonly Dictionary<string, NotificationChannel> channels = new();

    /// <summary>The notifications shown, with their ids, in order.</summary>
    public List<(int Id, Notification Notification)> Shown { get; } = new();

    public void CreateNotificationChannel(NotificationChannel channel)
    {
        channels[channel.Id] = channel;
    }

    public void Notify(int id, Notification notification)
    {
        Shown.RemoveAll(n => n.Id == id);
        Shown.Add((id, notification));
    }
}

// Stand-in for Android.App.Notification and its enums NotificationDefaults, NotificationImportance (Mono.Android):
// what a notification shows, as NotificationCompat.Builder set it.
using Android.Graphics;

namespace Android.App;

public enum NotificationDefaults
{
    All = -1
}

public enum NotificationImportance
{
    High = 4
}

public class Notification
{
    public string? ChannelId { get; internal set; }
    public int Defaults { get; internal set; }
    public long When { get; internal set; }
    public int Icon { get; internal set; }
    public int Priority { get; internal set; }
    public int Color { get; internal set; }
    public bool AutoCancel { get; internal set; }
    public string? ContentInfo { get; internal set; }
    /// <summary>
    /// Title, text, sub text, big text and big picture are plain properties here, while Android
    /// keeps them in the notification's Extras bundle.
    /// </summary>
    public string? ContentTitle { get; internal set; }
    public string? ContentText { get; internal set; }
    public string? SubText { get; internal set; }
    public string? TickerText { get; internal set; }
    public string? BigText { get; internal set; }
    public Bitmap? BigPicture { get; internal set; }
    public Bitmap? LargeIcon { get; internal set; }
    public string? Group { get; internal set; }
    public PendingIntent? ContentIntent { get; internal set; }
    public List<Action> Actions { get; } = new();

    public class Action
    {
        public Action(int icon, string? title, PendingIntent? intent)
        {
            Icon = icon;
            Title = title;
            ActionIntent = intent;
        }

        public int Icon { get; }
        public string? Title { get; }
        public PendingIntent? ActionIntent { get; }
    }
}

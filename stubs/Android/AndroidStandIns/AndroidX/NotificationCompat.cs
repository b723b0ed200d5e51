// Stand-in for AndroidX.Core.App.NotificationCompat (Xamarin.AndroidX.Core): the builder of a notification and its styles.
// Build hands back an Android.App.Notification holding everything that was set.
using Android.App;
using Android.Content;
using Android.Graphics;

namespace AndroidX.Core.App;

public class NotificationCompat
{
    public abstract class Style
    {
        internal abstract void Apply(Notification notification);
    }

    public class BigTextStyle : Style
    {
        string? bigText;

        public BigTextStyle BigText(string? cs)
        {
            bigText = cs;
            return this;
        }

        internal override void Apply(Notification notification)
        {
            notification.BigText = bigText;
        }
    }

    public class BigPictureStyle : Style
    {
        Bitmap? picture;

        public BigPictureStyle BigPicture(Bitmap? b)
        {
            picture = b;
            return this;
        }

        internal override void Apply(Notification notification)
        {
            notification.BigPicture = picture;
        }
    }

    public class Builder
    {
        readonly Notification notification = new();
        Style? style;

        /// <summary>
        /// The context is ignored here, while AndroidX keeps it to build the notification.
        /// </summary>
        public Builder(Context context, string channelId)
        {
            notification.ChannelId = channelId;
        }

        public Builder SetDefaults(int defaults) { notification.Defaults = defaults; return this; }
        public Builder SetWhen(long when) { notification.When = when; return this; }
        public Builder SetSmallIcon(int icon) { notification.Icon = icon; return this; }
        public Builder SetPriority(int pri) { notification.Priority = pri; return this; }
        public Builder SetColor(int argb) { notification.Color = argb; return this; }
        public Builder SetContentInfo(string? info) { notification.ContentInfo = info; return this; }
        public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
        public Builder SetContentIntent(PendingIntent? intent) { notification.ContentIntent = intent; return this; }
        public Builder SetContentTitle(string? title) { notification.ContentTitle = title; return this; }
        public Builder SetContentText(string? text) { notification.ContentText = text; return this; }
        public Builder SetSubText(string? text) { notification.SubText = text; return this; }
        public Builder SetTicker(string? tickerText) { notification.TickerText = tickerText; return this; }
        public Builder SetStyle(Style? style) { this.style = style; return this; }
        public Builder AddAction(int icon, string? title, PendingIntent? intent) { notification.Actions.Add(new Notification.Action(icon, title, intent)); return this; }
        public Builder SetGroup(string? groupKey) { notification.Group = groupKey; return this; }
        public Builder SetLargeIcon(Bitmap? icon) { notification.LargeIcon = icon; return this; }
        public Builder SetChannelId(string channelId) { notification.ChannelId = channelId; return this; }

        /// <summary>
        /// Each call here applies the style to the same Notification object and returns it, whereas
        /// AndroidX builds a new Notification on each call.
        /// </summary>
        public Notification Build()
        {
            style?.Apply(notification);
            return notification;
        }
    }
}

/*
 * The data of a push notification sent to the app: who it is for, its kind and value, the texts
 * and image to show, when and with what priority.
 */
namespace TelvoFen.Shared.Models.PushNotifications
{
    public class CustomDataNotification
    {
        public string UserId { get; set; }
        public string TypeNotification { get; set; }
        public string Value { get; set; }
        public string Title { get; set; }
        public string BigText { get; set; }
        public string Ticker { get; set; }
        public string Info { get; set; }
        public string ContentText { get; set; }
        public string SubText { get; set; }
        public string UrlImage { get; set; }
        public bool HasImage { get; set; }
        public bool IsS3 { get; set; }
        public long When { get; set; }
        public int Priority { get; set; }
    }
}

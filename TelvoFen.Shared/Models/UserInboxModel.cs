/*
 * Holds one inbox notification with title, body, optional resource link and date range, and
 * derives unread and image flags from the status and link.
 */
using System;

namespace TelvoFen.Shared.Models
{
    public class UserInboxModel
    {
        public UserInboxModel()
        {
        }

        public string BusinessId { get; set; }
        public string StatusNotification { get; set; }
        public string Title { get; set; }
        public string SubTitle { get; set; }
        /// <summary>
        /// True for every status except exactly "Read", including null, "Sent", "Delivered" and a
        /// lower-case "read".
        /// </summary>
        public bool UnRead => !(StatusNotification == StatusNotifications.Read);
        public string MessageBody { get; set; }
        public string ResourceLink { get; set; }
        /// <summary>
        /// False when the link is null, empty or only whitespace.
        /// </summary>
        public bool ShowImage => !string.IsNullOrEmpty(ResourceLink?.Trim());
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class StatusNotifications
    {
        public const string Sent = "Sent";
        public const string Delivered = "Delivered";
        public const string Read = "Read";
    }
}

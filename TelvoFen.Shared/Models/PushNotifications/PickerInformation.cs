/*
 * The employee an order was assigned to, sent in an assignment notification.
 */
namespace TelvoFen.Shared.Models.PushNotifications
{
    public class PickerInformation
    {
        public string Username { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }
}

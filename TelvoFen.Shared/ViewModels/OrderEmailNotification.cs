/*
 * Carries an order id together with an email type and its content.
 */
namespace TelvoFen.Shared.ViewModels
{
    public class OrderEmailNotification
    {
        public string OrderId { get; set; }

        public string EmailType { get; set; }

        public string EmailContent { get; set; }
    }
}

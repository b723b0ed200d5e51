/*
 * Defines a business-specific order status with its display order and notification switches; the
 * two nullable flags can be left unset, which is distinct from true or false.
 */
namespace TelvoFen.Shared.Models
{
    public class CustomOrderStatuModel
    {
        public string Code { get; set; }

        public string BusinessId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public int Order { get; set; }

        public bool SendNotification { get; set; }

        public bool? SendEmailNotification { get; set; }

        public string ServiceType { get; set; }

        public bool? SaveMailNotification { get; set; }

        public string EmailNotificationType { get; set; }
    }
}

/*
 * Groups the data for placing a transfer-paid order: language, delivery data, order totals,
 * shipping contact and address, an anonymous buyer, and request details such as IP, transaction
 * origin and business id. The DTOs below carry each part.
 */
using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Shared.Models
{
    public class TransferPaymentOrderModel
    {
        public string Language { get; set; }
        public bool ReceiveByTheUser { get; set; }
        public AnonimousUserDTO AnonimousUser { get; set; }
        public DeliveryData DeliveryData { get; set; }
        public OrderDataDTO OrderData { get; set; }
        public ShippingDataDTO ShippingData { get; set; }
        public string HfTransactionOrigin { get; set; }
        public string Ip { get; set; }
        public string BusinessId { get; set; }
    }

    /// <summary>
    /// Contact and address for shipping, including the recipient's identification number.
    /// </summary>
    public class ShippingDataDTO
    {
        public string Email { get; set; }
        public string UserName { get; set; }
        public string LastName { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string PhoneUser { get; set; }
        public string Country { get; set; }
        public string Department { get; set; }
        public string City { get; set; }
        public string Identification { get; set; }
    }

    /// <summary>
    /// Order id, user notes and the decimal total with shipping amount and discount.
    /// </summary>
    public class OrderDataDTO
    {
        public string OrderId { get; set; }
        public string UserNotes { get; set; }
        public decimal Total { get; set; }
        public decimal ShippingAmount { get; set; }
        public decimal ShippingDiscount { get; set; }
    }

    /// <summary>
    /// Holds the email, first name and last name of a buyer.
    /// </summary>
    public class AnonimousUserDTO
    {
        public string UserEmail { get; set; }
        public string UserName { get; set; }
        public string UserLastName { get; set; }
    }
}

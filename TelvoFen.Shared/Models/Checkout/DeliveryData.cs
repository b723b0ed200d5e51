/*
 * How and when an order is delivered and paid, and the bank transfer chosen with its verification.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class DeliveryData
    {
        public string DeliveryMethod { get; set; }
        public string DeliveryDateTimeString { get; set; }
        public string PaymentMethod { get; set; }
        public string TransferTypeId { get; set; }
        public string TransferTypeDescription { get; set; }
        public string TransferVeritifcation { get; set; }
        public string TransferVeritifcationValue { get; set; }
    }
}

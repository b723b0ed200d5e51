/*
 * The pickup data of an order: payment type, when it was made and when it is to be picked up.
 */
namespace TelvoFen.Shared.Models.Orders
{
    public class PickupOrderModel
    {
        public string PaymentType { get; set; }
        public DateTime? PickupDateTime { get; set; }
        public DateTime? CreationDate { get; set; }
    }
}

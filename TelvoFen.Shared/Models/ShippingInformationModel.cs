/*
 * Reports a shipping calculation result: a success flag with message, fare type, total weight,
 * shipping amount and discount.
 */
namespace TelvoFen.Shared.Models
{
    public class ShippingInformationModel
    {
        public string FareType { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal ShippingAmount { get; set; }
        public decimal ShippingDiscount { get; set; }
    }
}

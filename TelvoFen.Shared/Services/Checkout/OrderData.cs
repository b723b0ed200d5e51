/*
 * Carries extra products text and a shipping amount for an order.
 */
namespace TelvoFen.Shared.Services.Checkout
{
    
    public class OrderData : IOrderData
    {
        public string AdditionalProducts { get; set;}

        public decimal ShippingAmount  { get; set;}
    }
}

/*
 * Carries a cash-on-delivery checkout request: the buyer's email and IP, the order id and its data
 * as text, the delivery method and time string, the payment method, and the total, shipping amount
 * and shipping discount. The three amounts default to zero when not set.
 */
namespace TelvoFen.Shared.DTO.Checkout;
public class CheckoutCashOnDeliveryDTO
{
    public string EmailAddress { get; set; }
    public string Ip { get; set; }
    public string OrderId { get; set; }
    public string DataOrder { get; set; }
    public decimal Total { get; set; } = 0;
    public string DeliveryMethod { get; set; }
    public string Language { get; set; }
    public string DeliveryDateTimeString { get; set; }
    public string PaymentMethod { get; set; }
    public decimal ShippingAmount { get; set; } = 0;
    public decimal ShippingDiscount { get; set; } = 0;
}

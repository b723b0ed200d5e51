/*
 * Input for a shipping-policy check: the user, a card id, the order total and the delivery date.
 */
namespace TelvoFen.Shared.DTO.Cart;

public class ShippingPolicyDTO
{
    public string UserId { get; set; }
    public string CreditCardId { get; set; }
    public decimal Total { get; set; }
    public DateTime DeliveryDate { get; set; }
}

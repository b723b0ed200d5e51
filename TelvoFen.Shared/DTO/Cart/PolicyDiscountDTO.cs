/*
 * Gives a discount policy's type, whether it applies, its percentage and a message.
 */
namespace TelvoFen.Shared.DTO.Cart;

public class PolicyDiscountDTO
{
    public string DiscountType { get; set; }
    public bool Discount { get; set; }
    public decimal PercentageDiscount { get; set; }
    public string Message { get; set; }
}

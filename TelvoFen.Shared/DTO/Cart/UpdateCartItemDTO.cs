/*
 * Sets the quantity of one cart line, found by its group item id.
 */
namespace TelvoFen.Shared.DTO.Cart;

public class UpdateCartItemDTO
{
    public string BusinessId { get; set; }
    public string GroupItemId { get; set; }
    public string Language { get; set; }
    public decimal? Quantity { get; set; }
}

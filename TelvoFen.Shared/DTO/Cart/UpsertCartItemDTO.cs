/*
 * Adds a product (or combo, with its chosen items) to an order, or updates its line.
 */
namespace TelvoFen.Shared.DTO.Cart;

public class UpsertCartItemDTO
{
    public string BusinessId { get; set; }
    public string BranchOfficeId { get; set; }
    public string OrderId { get; set; }
    public string UserId { get; set; }
    public string Language { get; set; }
    public string GiftTableId { get; set; }
    public string GroupItemID { get; set; }
    public string ProductCode { get; set; }
    public string ProductType { get; set; }
    public string Comments { get; set; }
    public string Ipaddress { get; set; }
    public int Quantity { get; set; }
    public List<ComboItemDetailDTO> ComboItemDetailDTO { get; set; }
}

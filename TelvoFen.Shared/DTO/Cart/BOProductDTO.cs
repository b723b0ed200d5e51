/*
 * Carries a request to act on one product for a user's order: product code and type, business and
 * branch office, user, email and IP, order or gift table, comments, quantity and combo item
 * details. BranchOfficeId and the combo list start null, and Quantity starts at zero.
 */
using TelvoFen.Shared.Enums;

namespace TelvoFen.Shared.DTO.Cart;

public class BOProductDTO
{
    public string ProductCode { get; set; }
    public string BusinessId { get; set; }
    public string BranchOfficeId { get; set; } = null;
    public string Language { get; set; }
    public string UserId { get; set; }
    public string UserEmail { get; set; }
    public string Ipaddress { get; set; }
    public ProductType ProductType { get; set; }
    public string OrderId { get; set; }
    public string GiftTableId { get; set; }
    public string Comments { get; set; }
    public int Quantity { get; set; } = 0;
    public List<ComboItemDetailDTO> ComboItemDetailDTO { get; set; } = null;
}

/*
 * Identifies one product that a user viewed within a business.
 */
namespace TelvoFen.Shared.DTO.BrowsingHistory;
public class BrowsingHistoryProductDto
{
    public string BusinessId { get; set; }
    public string UserId { get; set; }
    public string ProductCode { get; set; }
}

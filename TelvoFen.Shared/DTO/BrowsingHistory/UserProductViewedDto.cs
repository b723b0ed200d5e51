/*
 * Names the business, user and product of one product-view record.
 */
namespace TelvoFen.Shared.DTO.BrowsingHistory;

public class UserProductViewedDto
{
    public string BusinessId { get; set; }

    public string UserId { get; set; }

    public string ProductCode { get; set; }
}

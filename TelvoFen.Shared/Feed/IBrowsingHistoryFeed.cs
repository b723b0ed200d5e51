/*
 * Declares recording product views, reading a product's browsing history, updating a view's
 * duration, and deleting a product's view record.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.BrowsingHistory;

namespace TelvoFen.Shared.Feed;

public interface IBrowsingHistoryFeed
{
    Task UserProductViewed(string productCode);
    Task<BrowsingHistoryResult> BrowsingHistoryProduct(string productCode);
    Task UpdateDuration(string productCode, string id, int duration);
    Task<HttpResult> DeleteProductViewed(string productCode);   
}

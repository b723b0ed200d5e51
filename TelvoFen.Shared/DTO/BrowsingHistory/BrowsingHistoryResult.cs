/*
 * Returns the identifier of one saved browsing-history entry.
 */
namespace TelvoFen.Shared.DTO.BrowsingHistory;
public class BrowsingHistoryResult
{
    public string HistoryId { get; set; }
}

/*
 * The cart changes made offline, sent to the API once the app is online again.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.DTO;

public class UpdatePendingItemsDTO
{
    public string BusinessId { get; set; }
    public string OrderId { get; set; }
    public string UserId { get; set; }
    public string Language { get; set; }
    public List<UpdatePendingItems> PendingItems { get; set; }
}

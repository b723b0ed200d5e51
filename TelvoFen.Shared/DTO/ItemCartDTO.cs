/*
 * One cart line as it is sent to the API and kept in local storage while offline.
 */
namespace TelvoFen.Shared.DTO;

public class ItemCartDTO
{
    public string BusinessId { get; set; }
    public string BrancOfficeId { get; set; }
    public string CartCookie { get; set; }
    public string UserEmail { get; set; }
    public string Language { get; set; }
    public string ProductCode { get; set; }
    public string ProductType { get; set; }
    public string ProductName { get; set; }
    public string ResourceLink { get; set; }
    public string GroupItemId { get; set; }
    public string ComboExtraJson { get; set; }
    public bool ComboIsModifiable { get; set; }
    public string Comments { get; set; }
    public string IP { get; set; }
    public decimal Quantity { get; set; }
}

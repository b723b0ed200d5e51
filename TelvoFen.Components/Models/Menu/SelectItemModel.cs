/*
 * A display name and code pair, used by HeaderModel's Categories list.
 */
namespace TelvoFen.Components.Models.Menu;

public class SelectItemModel
{
    public string DisplayName { get; set; }
    public string Code { get; set; }
}

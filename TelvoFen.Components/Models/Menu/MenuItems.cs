/*
 * One menu entry with a link, category code, styling and order. The constructor makes it visible
 * with an empty item class, leaving the other strings null and Order at 0.
 */
namespace TelvoFen.Components.Models.Menu;

public class MenuItems
{
    public MenuItems()
    {
        ItemClassName = string.Empty;
        IsVisible = true;
    }
    
    public string ItemName { get; set; }
    public string Href { get; set; }
    public string CategoryCode { get; set; }
    public string ItemClassName { get; set; }
    public string IconClassName { get; set; }
    public string UrlIcon { get; set; }
    public string Target { get; set; }
    public int Order { get; set; }
    public bool IsVisible { get; set; }
}

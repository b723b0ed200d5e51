using TelvoFen.Components.Models.Category;  
using Microsoft.AspNetCore.Components;  
using Microsoft.AspNetCore.Components.Web;  
  
namespace TelvoFen.Components.PartialViews.Categories;  
  
/// <summary>  
/// Component to show tree categories.  
/// </summary>  
public partial class TreeCategoryItem  
{  
    /// <summary>  
    /// Gets or sets if the category is showed.  
    /// </summary>  
    public string ShowCateryClass { get; set; }  
  
    /// <summary>  
    /// Gets or sets if the chevron is pointing down.  
    /// </summary>  
    public string ChevronDown { get; set; }  
  
    /// <summary>  
    /// Gets or sets if the category is collapsed.  
    /// </summary>  
    [Parameter]  
    public bool Collapsed { get; set; }  
  
    /// <summary>  
    /// Gets or sets the category tree item model.  
    /// </summary>  
    [Parameter]  
    public CategoryTreeItemModel Category { get; set; }  
  
    /// <summary>  
    /// Executed when all parameters are set.  
    /// </summary>  
    protected override void OnParametersSet()  
    {  
        base.OnParametersSet();  
  
        this.ShowCategory();  
    }  
  
    /// <summary>  
    /// Show the category by setting the control properties.  
    /// </summary>  
    public void ShowCategory()  
    {  
        this.ShowCateryClass = this.Collapsed ? "show-nodes" : null;  
        this.ChevronDown = this.Collapsed ? "chevron-down" : null;  
  
        this.StateHasChanged();  
    }  
  
    /// <summary>  
    ///  Called when user presses the chevron of the item.
    ///  Toggles the collapsed state and then displays the category.  
    /// </summary>  
    public void CollapseCategory()  
    {  
        this.Collapsed = !this.Collapsed;  
  
        ShowCategory();  
        StateHasChanged();  
  
    }  
}  

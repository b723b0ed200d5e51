using Microsoft.AspNetCore.Components;  
using Microsoft.JSInterop;  
using TelvoFen.Components.Models.Anchor;  
  
namespace TelvoFen.Components.PartialViews.Anchor;  

/// <summary>  
/// A component to show the anchors that creates a link between components.  
/// </summary>  
public partial class AnchorComponent : AnchorModel  
{
    /// <summary>  
    /// Gets or sets the javascript runtime to interact with the DOM.  
    /// </summary>  
    [Inject]  
    private IJSRuntime? _jsRuntime { get; set; }  

    private async void GoToComponent(string componentId)  
    {  
        await this._jsRuntime.InvokeVoidAsync("anchors.goTo", componentId);  
    }  
}  

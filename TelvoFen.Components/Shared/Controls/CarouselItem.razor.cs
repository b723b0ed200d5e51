/*
 * Renders a single carousel-content-item div, the same wrapper Carousel gives each item, filled
 * with ChildContent applied to Item.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TelvoFen.Components.Shared.Controls;

public class CarouselItem<T> : ComponentBase 
{
    [Parameter]
    public T? Item { get; set; } 
    [Parameter]
    public RenderFragment<T>? ChildContent { get; set; } 
    
    [Inject]
    private IJSRuntime _jSRuntime { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "carousel-content-item");
        // ChildContent must be set; Item is passed even when it holds the default value.
        builder.AddContent(2, ChildContent!(Item!));
        builder.CloseElement();
    }
}

/*
 * Renders a generic carousel: a focusable container with left and right arrow divs marked
 * data-action previous and next, a content wrapper holding one carousel-content-item div per item,
 * and an empty dots div. No C# handler is attached to the arrows or dots. After each render, the
 * container's element reference and Settings are handed to the JavaScript function
 * carouselComponent.initCarousel. Element is set by the render's reference capture, so that call
 * only happens once the markup exists.
 */
namespace TelvoFen.Components.Shared.Controls;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Carousel;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Shared.Icons;

public class Carousel<TItem> : ComponentBase
{
    private const string ClassNameArrows = "carousel-arrow";
    
    [Parameter]
    public IList<TItem>? Items { get; set; }

    [Parameter]
    public string? ClassContainer { get; set; }
    
    [Parameter]
    public string? ClassName { get; set; }
    
    [Parameter]
    public string? DataId { get; set; }

    [Parameter]
    public RenderFragment<TItem>? ItemTemplate { get; set; }
    [Parameter] 
    public RenderFragment? LoadingTemplate { get; set; }
    
    /// <summary>
    /// ToList gives each instance its own Responsive list instead of sharing the default settings'
    /// collection.
    /// </summary>
    [Parameter]
    public CarouselSettings Settings { get; set; } = new CarouselSettings
    {
        Responsive = CarouselDefaultSettings.Default.Responsive.ToList(),
    };

    [Parameter]
    public Dictionary<string, object>? Attributes { get; set; }

    private ElementReference? Element { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "tabindex", "0");
        builder.AddAttribute(2, "data-id", DataId);
        // Attributes are added before class, so a class in Attributes is replaced by the built
        // class, while tabindex and data-id added earlier can be overridden by it.
        builder.AddMultipleAttributes(3, Attributes);
        builder.AddAttribute(4, "class", "carousel-component " + ClassContainer);
        builder.AddElementReferenceCapture(5, value => Element = value);

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", $"{ClassNameArrows} left hide-arrow");
        builder.AddAttribute(8, "data-action", "previous");
        builder.OpenComponent<PhosphorIcon>(9);
        builder.AddComponentParameter(10, "IconName", PhosphorIconNames.CaretLeft);
        builder.AddComponentParameter(11, "Weight", IconWeight.Bold);
        builder.AddComponentParameter(12, "CssClass", "ph-lg");
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(13, "\n\n    ");

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "carousel-content");
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "wrap-items " + ClassName);
        // A null Items renders an empty wrapper; when items exist ItemTemplate must be set, since
        // it is invoked without a null check.
        foreach (var item in Items ?? new List<TItem>())
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "carousel-content-item");
            builder.AddContent(20, ItemTemplate!(item));
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(21, "\n\n    ");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", $"{ClassNameArrows} right hide-arrow");
        builder.AddAttribute(24, "data-action", "next");
        builder.OpenComponent<PhosphorIcon>(25);
        builder.AddComponentParameter(26, "IconName", PhosphorIconNames.CaretRight);
        builder.AddComponentParameter(27, "Weight", IconWeight.Bold);
        builder.AddComponentParameter(28, "CssClass", "ph-lg");
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(29, "\n\n    <div class=\"dots\"></div>");

        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        // Runs after every render, not just the first, so the script is initialised again each
        // time the component renders.
        await InitCarousel();
    }

    /// <summary>
    /// Public so a parent can re-run initialisation itself; before the first render Element has no
    /// value and this completes without a call.
    /// </summary>
    public ValueTask InitCarousel()
    {
        return Element.HasValue
            ? JsRuntime.InvokeVoidAsync("carouselComponent.initCarousel", Element, Settings)
            : ValueTask.CompletedTask;
    }

    [Inject] 
    private IJSRuntime JsRuntime { get; set; } = null!;
}

/*
 * Renders a Phosphor icon as an element whose class names the icon and weight, with any extra
 * CssClass appended. HtmlElement picks the tag: exactly Button, Div or Span, matched
 * case-sensitively, give button, div or span, and any other value gives i. Every branch wires
 * OnClick and renders ChildContent, but only the button branch sets aria-label.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Extensions;
using TelvoFen.Components.Models.Controls;

namespace TelvoFen.Components.Shared.Icons;

public class PhosphorIcon : ComponentBase
{
    [Parameter]
    public RenderFragment ChildContent { get; set; } 
    [Parameter]
    public string? AriaLabel { get; set; } 
    [Parameter]
    public string? CssClass { get; set; } 
    [Parameter] 
    public PhosphorIconNames IconName { get; set; } 
    
    [Parameter] 
    public EventCallback OnClick { get; set; } 
    [Parameter]
    public IconWeight Weight { get; set; } = IconWeight.Bold;
    [Parameter]
    public string HtmlElement { get; set; } = "i";
    /// <summary>
    /// Regular and any unlisted value add no suffix, so the class is just ph- followed by the
    /// converted icon name.
    /// </summary>
    private string WeightClass => Weight switch
    {
        IconWeight.Regular => "",
        IconWeight.Thin => "-thin",
        IconWeight.Light => "-light",
        IconWeight.Bold => "-bold",
        IconWeight.Fill => "-fill",
        _ => ""
    };
    
    /// <summary>
    /// A null or empty CssClass leaves a trailing space after the icon class.
    /// </summary>
    protected string AllCssClasses => $"ph-{IconName.ToString().ToCssVariableName()}{WeightClass} {CssClass}";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each branch uses its own sequence numbers so the renderer treats the different tags as
        // distinct frames when HtmlElement changes.
        switch (HtmlElement)
        {
            case "Button":
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "class", AllCssClasses);
                builder.AddAttribute(2, "aria-label", AriaLabel);
                // The onclick handler is attached even when OnClick is unset; an empty
                // EventCallback does nothing when invoked.
                builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddContent(4, ChildContent);
                builder.CloseElement();
                break;
            case "Div":
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", AllCssClasses);
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddContent(8, ChildContent);
                builder.CloseElement();
                break;
            case "Span":
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", AllCssClasses);
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddContent(12, ChildContent);
                builder.CloseElement();
                break;
            default:
                builder.OpenElement(13, "i");
                builder.AddAttribute(14, "class", AllCssClasses);
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
                builder.AddContent(16, ChildContent);
                builder.CloseElement();
                break;
        }
    }
}

/*
 * Renders a link to /Cart with Quantity in a badge next to a filled shopping-cart icon.
 * SetCartQuantity lets code outside the render cycle change the count.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;

namespace TelvoFen.Components.Shared;

public class MiniCart : ComponentBase
{
    [Parameter]
    public int Quantity { get; set; }
    
    public void SetCartQuantity(int quantity)
    {
        // InvokeAsync moves the update onto the renderer's dispatcher and is not awaited, so the
        // change lands after this method returns; a later parameter set from the parent overwrites
        // it.
        InvokeAsync(() =>
        {
            Quantity = quantity;
            StateHasChanged();
        });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "a");
        builder.AddAttribute(1, "href", "/Cart");
        builder.AddAttribute(2, "class", "minicart-link");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "badge-cart");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "item-count");
        builder.AddContent(7, Quantity);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(8, "\n\n    ");

        builder.OpenComponent<PhosphorIcon>(9);
        builder.AddComponentParameter(10, "IconName", PhosphorIconNames.ShoppingCartSimple);
        builder.AddComponentParameter(11, "Weight", IconWeight.Fill);
        builder.AddComponentParameter(12, "CssClass", "ph-lg");
        builder.CloseComponent();

        builder.CloseElement();
    }
}

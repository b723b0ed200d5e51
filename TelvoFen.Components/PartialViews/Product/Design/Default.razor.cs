/*
 * Renders one product card block as a focusable section. The section carries identifying data
 * attributes and handles clicks itself, without letting them bubble further. Inside it come an
 * optional heading, the ProductCard with display options taken from inherited settings, and, when
 * allowed, a StyleButton for the chosen ButtonType. The ButtonType and feature flags decide
 * whether the action button appears.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.Utils;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Primitives;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Models.Controls;

namespace TelvoFen.Components.PartialViews.Product.Design
{
    public class Default : ProductCardComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "section");
            __builder.AddAttribute(1, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>((object) this, new System.Action<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(OnClick)));
            // Stopping propagation keeps a click on this card from also firing onclick handlers on
            // enclosing elements.
            Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 2, "onclick", true);
            // tabindex 0 puts the section in the keyboard tab order.
            __builder.AddAttribute(3, "tabindex", "0");
            __builder.AddAttribute(4, "data-title", DraggableComponentTitle);
            __builder.AddAttribute(5, "data-id", Component.Id);
            // Blazor lets the last attribute with a given name win. So entries in Attributes
            // override the data and tabindex values set above, while the class added next
            // overrides any class entry in Attributes.
            __builder.AddMultipleAttributes(6, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>) Attributes));
            __builder.AddAttribute(7, "class", ClassContent);

            // The heading appears only when Title is non-empty and HideTitle is false.
            if (!string.IsNullOrEmpty(Title) && !HideTitle)
            {
                __builder.OpenElement(8, "h1");
                __builder.AddAttribute(9, "class", "mc-label mc-label-title " + HorizontalAlignCssClass + " product-card-title");
                __builder.AddContent(10, Title);
                __builder.CloseElement();
            }

            __builder.OpenComponent<TelvoFen.Components.Shared.ProductCard>(11);
            __builder.AddComponentParameter(12, "Product", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TelvoFen.Components.Models.Product.ProductModel>(this.Product));
            __builder.AddComponentParameter(13, "ShowDiscount", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ShowDiscount));
            // A zero RoundedImage sends no class; 3 sends "br-x3".
            __builder.AddComponentParameter(14, "RoundedImage", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(RoundedImage != 0 ? $"br-x{RoundedImage}" : string.Empty));
            __builder.AddComponentParameter(15, "ShowPrice", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ShowPrice));
            __builder.AddComponentParameter(16, "StretchImage", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(StreeClassName));
            __builder.AddComponentParameter(17, "ShowProductName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ShowProductName));
            __builder.AddComponentParameter(18, "IsPlaceholder", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(IsPlaceholder));
            __builder.AddComponentParameter(19, "Thumbnails", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ThumbnailImage));
            __builder.AddComponentParameter(20, "ThumbnailSize", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(ThumbnailSize));
            __builder.AddComponentParameter(21, "ShowWishListIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ShowWishListIcon));
            __builder.CloseComponent();

            // The button is suppressed only when the "PWADisableCart" feature is on and the button
            // type is an add-to-cart one. With the feature on, a plain detail link still renders.
            if (!HasFeature("PWADisableCart") || !ButtonIsAddCart())
            {
                // MoreTitle becomes the button's text, so an empty MoreTitle means no button even
                // when one is allowed.
                if (!string.IsNullOrEmpty(MoreTitle))
                {
                    __builder.OpenComponent<TelvoFen.Components.PartialViews.Product.Design.Button.StyleButton>(22);
                    __builder.AddComponentParameter(23, "Product", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TelvoFen.Components.Models.Product.ProductModel>(this.Product));
                    __builder.AddComponentParameter(24, "ButtonType", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ButtonType));
                    __builder.AddComponentParameter(25, "Title", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(MoreTitle));
                    // ButtonStyle reaches StyleButton as Class, which it uses only for the
                    // StandardAddCartButton variant.
                    __builder.AddComponentParameter(26, "Class", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ButtonStyle));
                    __builder.CloseComponent();
                }
            }

            __builder.CloseElement();
        }
    }
}

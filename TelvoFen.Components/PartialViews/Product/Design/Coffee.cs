/*
 * Renders a product card as one section element, in three states: a loading skeleton while
 * IsPlaceholder is set, the full card when Product is present, and only the heading and optional
 * button otherwise. All data comes from members of ProductCardComponentBase, such as Product, the
 * Show flags, HasFeature, Configuration and User. This class only turns that state into markup and
 * child components (WishListButton, LazyLoadImage, Timer, StyleButton). Each child's content is
 * chosen by flags and feature switches on the base.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Extensions;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Shared;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Product.Design
{
    /// <summary>
    /// Card design that only overrides rendering, so every parameter and helper it reads is defined
    /// on ProductCardComponentBase.
    /// </summary>
    public class Coffee : ProductCardComponentBase
    {
        /// <summary>
        /// Builds the whole card on each render. The sequence numbers passed to the builder must
        /// stay unique and unchanged between renders, because Blazor uses them to match old and new
        /// output when it diffs.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "section");
            __builder.AddAttribute(1, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClick));
            // Stops the click from bubbling past the card, so OnClick runs without enclosing
            // elements' onclick handlers also running.
            Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 2, "onclick", true);
            __builder.AddAttribute(3, "tabindex", "0");
            __builder.AddAttribute(4, "data-title", DraggableComponentTitle);
            __builder.AddAttribute(5, "data-id", Component.Id);
            // Attributes are spread after the fixed ones, and for a repeated name the later
            // attribute wins. So Attributes can replace onclick, tabindex, data-title or data-id,
            // but the class added next always replaces any class it supplies.
            __builder.AddMultipleAttributes(6, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, object>>>(Attributes));
            __builder.AddAttribute(7, "class", ClassContent);


            __builder.OpenElement(8, "h1");
            // The heading is rendered in every state, including the placeholder and the case with
            // no product.
            __builder.AddAttribute(9, "class", "mc-label mc-label-title " + HorizontalAlignCssClass + " product-card-title");
            __builder.AddContent(10, Title);
            __builder.CloseElement();
            // Skeleton branch: empty elements with the loading class stand in for the image and,
            // if names are shown, for the title.
            if (IsPlaceholder)
            {
                __builder.OpenElement(11, "figure");
                __builder.AddAttribute(12, "class", "card");
                __builder.AddMarkupContent(13, "<div class=\"card__image loading mc-image mc-image-medium d-height\"></div>");

                if (ShowProductName)
                {
                    __builder.AddMarkupContent(14, "<div class=\"card__title loading\"></div>");
                }

                __builder.CloseElement();
            }
            else if (Product != null && !IsPlaceholder)
            {
                // The wish-list button needs ShowWishListIcon, a signed-in user (a null User
                // counts as signed out) and the PWADisableCart feature all at once.
                if (ShowWishListIcon)
                {
                    if (User?.IsAuthenticated == true && HasFeature("PWADisableCart"))
                    {
                        __builder.OpenComponent<TelvoFen.Components.Shared.Controls.WishListButton>(15);
                        __builder.AddComponentParameter(16, "ProductCode", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product.ProductCode));
                        __builder.AddComponentParameter(17, "Class", (object)"button-action button-action-absolute absolute-tl m-3 p-3");
                        __builder.CloseComponent();
                    }
                }

                if (ShowDiscount)
                {
                    var modelProduct = Product;
                    // The badge needs both HasDiscount and a non-null Discount, because it
                    // dereferences Discount.
                    if (modelProduct is not null && modelProduct.HasDiscount && modelProduct.Discount != null)
                    {
                        __builder.OpenElement(18, "span");
                        __builder.AddAttribute(19, "class", "mc-badge-s2");
                        __builder.AddContent(20, Product.Discount.DiscountValueFormatted);
                        __builder.CloseElement();
                    }
                }

                __builder.OpenElement(21, "figure");
                // Propagation stops here unless Configuration is interactive. With IsInteractive
                // false, or with Configuration null (the comparison gives false, then it is
                // negated), clicks on the image never reach the section's OnClick.
                Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder, 22, "onclick", !(Configuration?.IsInteractive == true));

                __builder.OpenElement(23, "div");
                __builder.AddAttribute(24, "class", "mc-image image-container scale-animation mc-image-empty d-height");
                __builder.OpenElement(25, "a");
                // With Configuration null, the null-conditional makes the whole href expression
                // null, and IfElse is never called.
                __builder.AddAttribute(26, "href", Configuration?.IsInteractive.IfElse(Product.UrlDetail, "javascript:void()"));
                // The link's class is the text form of RoundedImage followed by a space.
                __builder.AddAttribute(27, "class", RoundedImage.ToString() + " ");
                __builder.OpenComponent<TelvoFen.Components.Shared.Controls.LazyLoadImage>(28);
                __builder.AddComponentParameter(29, "Src", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product.UrlImage));
                __builder.AddComponentParameter(30, "Alt", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Product.ProductName));
                __builder.AddComponentParameter(31, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(StreeClassName));
                __builder.AddComponentParameter(32, "ThumbnailSize", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(ThumbnailSize));
                __builder.AddComponentParameter(33, "Thumbnails", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ThumbnailImage));
                __builder.AddComponentParameter(34, "ThumbnailsImage", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.List<TelvoFen.Components.Models.Product.ThumbnailImageModel>>(Product.ThumbnailsImage));
                __builder.CloseComponent();

                __builder.CloseElement();
                __builder.CloseElement();

                // The caption opens if any part might appear. For example, with the name and price
                // hidden but a shown discount, it still opens, and it may then hold only the deal
                // timer, because the price block below also needs ShowPrice.
                if (ShowProductName || ((Product.HasDiscount && ShowDiscount) || ShowPrice))
                {
                    __builder.OpenElement(35, "figcaption");
                    if (ShowProductName)
                    {
                        __builder.OpenElement(36, "label");
                        __builder.AddAttribute(37, "class", "item-caption mt-4");
                        __builder.AddContent(38, Product.ProductName);
                        __builder.CloseElement();
                    }
                    // The PWAHidePrice feature hides both price layouts, whatever ShowPrice says.
                    if (!HasFeature("PWAHidePrice") && ShowPrice)
                    {
                        __builder.OpenElement(39, "div");
                        // With a discount shown, the regular and discounted prices sit side by
                        // side. Discount is not null-checked here, so if it is null the second
                        // span renders empty.
                        if (Product.HasDiscount && ShowDiscount)
                        {
                            __builder.OpenElement(40, "span");
                            __builder.AddAttribute(41, "class", "item-price real mc-t-nowrap me-4 fw-600");
                            __builder.AddContent(42, Product.PriceFormatted);
                            __builder.CloseElement();
                            __builder.AddMarkupContent(43, "\r\n                                    ");
                            __builder.OpenElement(44, "span");
                            __builder.AddAttribute(45, "class", "item-price mc-t-nowrap");
                            __builder.AddContent(46, Product.Discount?.PriceDiscountFormatted);
                            __builder.CloseElement();
                        }
                        else if (ShowPrice)
                        {
                            __builder.OpenElement(47, "label");
                            __builder.AddAttribute(48, "class", "item-price");
                            __builder.AddContent(49, Product.PriceFormatted);
                            __builder.CloseElement();
                        }
                        __builder.CloseElement();
                    }

                    // The comparison with true covers a null Discount, which hides the timer and
                    // skips the Discount dereferences inside.
                    if (Product.Discount?.ShowDealExpiryTimer == true)
                    {
                        __builder.OpenElement(50, "div");
                        __builder.AddAttribute(51, "class", "item-product-timer");
                        __builder.OpenElement(52, "span");
                        __builder.AddAttribute(53, "class", "mr-1");
                        __builder.AddContent(54, Product.Discount.PromotionEndsInLabel);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(55, "\r\n\r\n                            ");
                        __builder.OpenComponent<TelvoFen.Components.Shared.Timer>(56);
                        // The Timer receives both the deal's EndDate and the product's ServerTime.
                        __builder.AddComponentParameter(57, "EndDate", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.DateTime>(Product.Discount.EndDate));
                        __builder.AddComponentParameter(58, "ServerTime", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.DateTime>(Product.ServerTime));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    __builder.CloseElement();
                }

                // Closes the figure opened for the image and caption.
                __builder.CloseElement();
            }
            // The action button is skipped only when PWADisableCart is on and ButtonIsAddCart()
            // returns true. In every other case an empty MoreTitle is all that can hide it.
            if (!HasFeature("PWADisableCart") || !ButtonIsAddCart())
            {
                if (!string.IsNullOrEmpty(MoreTitle))
                {
                    __builder.OpenComponent<TelvoFen.Components.PartialViews.Product.Design.Button.StyleButton>(59);
                    // This branch lies outside the product checks, so StyleButton is also rendered
                    // for the skeleton and for a null Product, and it receives Product as it is.
                    __builder.AddComponentParameter(60, "Product", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TelvoFen.Components.Models.Product.ProductModel>(Product));
                    __builder.AddComponentParameter(61, "ButtonType", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ButtonType));
                    __builder.AddComponentParameter(62, "Title", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(MoreTitle));
                    __builder.AddComponentParameter(63, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(ButtonStyle));
                    __builder.CloseComponent();
                }
            }
            // Closes the section opened at the start, which wraps every state of the card.
            __builder.CloseElement();
        }
    }
}

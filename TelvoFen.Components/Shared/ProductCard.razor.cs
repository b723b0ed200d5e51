/*
 * Renders a product as a figure card in one of three forms: a loading skeleton when IsPlaceholder
 * is set, nothing when Product is null, or the full card. The full card holds a lazily loaded
 * image link with an optional wish-list button and discount badge, then a caption with prices, a
 * deal countdown and the name. The cascading Configuration decides whether the link and clicks are
 * live, and HasFeature from the base class gates the wish-list button and the price block.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Base;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Extensions;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.PartialViews;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Shared;

public class ProductCard : BaseBasicComponent
{
    [Parameter]
    public ProductModel? Product { get; set; }
    
    /// <summary>
    /// Appended as a class on the image link, followed by a space, even when empty.
    /// </summary>
    [Parameter]
    public string RoundedImage { get; set; } = string.Empty
    ;
    [Parameter]
    public string StretchImage { get; set; } = string.Empty;
    
    /// <summary>
    /// Passed to LazyLoadImage unchanged; -1 is the value sent when no size is given.
    /// </summary>
    [Parameter]
    public int ThumbnailSize { get; set; } = -1;

    [Parameter]
    public bool ShowProductName { get; set; } = false;
    [Parameter]
    public bool ShowPrice { get; set; } = false;
    [Parameter]
    public bool ShowDiscount { get; set; } = false;

    [Parameter]
    public bool IsPlaceholder { get; set; } = false;

    [Parameter]
    public bool ShowWishListIcon { get; set; } = false;
    
    [Parameter]
    public bool Thumbnails { get; set; } = false;

    /// <summary>
    /// Builds the fit class for the image: StretchImage Cover gives fit-cover, while empty or
    /// whitespace gives no class. StretchImage must not be null, since Trim is called on it.
    /// </summary>
    private string StretchImageClassName
    {
        get
        {
            string className = "";

            if (!string.IsNullOrEmpty(StretchImage.Trim()))
            {
                className = $"fit-{StretchImage}".ToLower();
            }

            return className;
        }
    }
    
    [CascadingParameter] public IUser? User { get; set; }

    [CascadingParameter] public IComponentConfiguration? Configuration { get; set; }

    private async void InsertWish()
    {
        if (Configuration?.IsInteractive == false)
            return;
        
        (bool success, string insertOrRemoved) = await (Product!.ToggleToWishList?.Invoke(Product.ProductCode) ??
                                                        Task.FromResult((false, "")));
        Product.InWishList = insertOrRemoved == "Inserted";
        
        if(success) 
            StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The skeleton ignores Product, so it renders even when Product is null; only the title
        // bar depends on ShowProductName.
        if (IsPlaceholder)
        {
            builder.OpenElement(0, "figure");
            builder.AddAttribute(1, "class", "card");
            builder.AddMarkupContent(2, "<div class=\"card__image loading mc-image mc-image-medium\"></div>");
            if (ShowProductName)
            {
                builder.AddMarkupContent(3, "<div class=\"card__title loading\"></div>");
            }
            builder.CloseElement();
            return;
        }

        if (Product == null)
        {
            return;
        }

        builder.OpenElement(4, "figure");
        // Click propagation is stopped unless the card is interactive; a null Configuration counts
        // as not interactive, so propagation is stopped.
        builder.AddEventStopPropagationAttribute(5, "onclick", !(Configuration?.IsInteractive ?? false));

        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "mc-image image-container scale-animation mc-image-empty d-height");

        builder.OpenElement(8, "a");
        // With a null Configuration the null-conditional makes the whole href value null.
        builder.AddAttribute(9, "href", Configuration?.IsInteractive.IfElse(Product.UrlDetail, "javascript:void()"));
        builder.AddAttribute(10, "class", RoundedImage + " ");
        builder.OpenComponent<LazyLoadImage>(11);
        builder.AddComponentParameter(12, "Src", Product.UrlImage);
        builder.AddComponentParameter(13, "Alt", Product.ProductName);
        builder.AddComponentParameter(14, "Class", StretchImageClassName);
        builder.AddComponentParameter(15, "Thumbnails", Thumbnails);
        builder.AddComponentParameter(16, "ThumbnailSize", ThumbnailSize);
        builder.AddComponentParameter(17, "ThumbnailsImage", Product.ThumbnailsImage);
        builder.CloseComponent();
        builder.CloseElement();

        // All three must hold: the parameter is on, a user is present and authenticated, and the
        // PWADisableCart feature is present.
        if (ShowWishListIcon && (User?.IsAuthenticated ?? false) && HasFeature("PWADisableCart"))
        {
            builder.OpenComponent<WishListButton>(18);
            builder.AddComponentParameter(19, "ProductCode", Product.ProductCode);
            builder.AddComponentParameter(20, "Class", "button-action button-action-absolute");
            builder.CloseComponent();
        }

        // The badge needs HasDiscount and a non-null Discount; both it and the wish-list button
        // sit inside the image container closed below.
        if (ShowDiscount && Product.HasDiscount && Product.Discount != null)
        {
            builder.OpenElement(21, "span");
            builder.AddAttribute(22, "class", "mc-badge product-badge-deal");
            builder.AddContent(23, Product.Discount.DiscountValueFormatted);
            builder.CloseElement();
        }

        builder.CloseElement();

        // The caption opens if the name, discount or price is requested, but PWAHidePrice removes
        // the whole price block and timer; for example ShowPrice alone with that feature on yields
        // an empty figcaption.
        if (ShowProductName || (Product.HasDiscount && ShowDiscount) || ShowPrice)
        {
            builder.OpenElement(24, "figcaption");

            if (!HasFeature("PWAHidePrice"))
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "mc-inline");
                // A shown discount takes precedence over ShowPrice: the discounted price comes
                // first and the original follows with the real class. Discount may still be null
                // here, giving an empty first span.
                if (Product.HasDiscount && ShowDiscount)
                {
                    builder.OpenElement(27, "span");
                    builder.AddAttribute(28, "class", "item-price mc-t-nowrap");
                    builder.AddContent(29, Product.Discount?.PriceDiscountFormatted);
                    builder.CloseElement();
                    builder.AddMarkupContent(30, "\n                            ");
                    builder.OpenElement(31, "span");
                    builder.AddAttribute(32, "class", "item-price real mc-t-nowrap");
                    builder.AddContent(33, Product.PriceFormatted);
                    builder.CloseElement();
                }
                else if (ShowPrice)
                {
                    builder.OpenElement(34, "label");
                    builder.AddAttribute(35, "class", "item-price secondary-font");
                    builder.AddContent(36, Product.PriceFormatted);
                    builder.CloseElement();
                }
                builder.CloseElement();

                // The countdown depends only on the discount flag, not on ShowDiscount or
                // ShowPrice, and receives the server time so it counts from the server's clock.
                if (Product.Discount?.ShowDealExpiryTimer == true)
                {
                    builder.OpenElement(37, "div");
                    builder.AddAttribute(38, "class", "item-product-timer");
                    builder.OpenElement(39, "span");
                    builder.AddAttribute(40, "class", "mr-1");
                    builder.AddContent(41, Product.Discount.PromotionEndsInLabel);
                    builder.CloseElement();
                    builder.AddMarkupContent(42, "\n\n                            ");
                    builder.OpenComponent<Timer>(43);
                    builder.AddComponentParameter(44, "EndDate", Product.Discount.EndDate);
                    builder.AddComponentParameter(45, "ServerTime", Product.ServerTime);
                    builder.CloseComponent();
                    builder.CloseElement();
                }
            }

            if (ShowProductName)
            {
                builder.OpenElement(46, "label");
                builder.AddAttribute(47, "class", "item-caption secondary-font");
                builder.AddContent(48, Product.ProductName);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();
    }
}

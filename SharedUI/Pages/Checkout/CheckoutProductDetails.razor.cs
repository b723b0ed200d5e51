/*
 * Draws one row for each order line, with a thumbnail, a quantity badge, the description, the unit
 * price with the business currency symbol, the reference id and any sub-items. When
 * PreventRedirect is false, the thumbnail links to the product page, whose address is built from
 * the reference id and the description; when it is true, the image is not a link. A null list
 * draws nothing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Pages.Checkout;

public class CheckoutProductDetails : ComponentBase
{
    [Inject]
    private IBusinessSettings _businessSettings { get; set; }
    [Parameter] public List<OrdersDetailModel> OrderDetail { get; set; }
    [Parameter] public bool PreventRedirect { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (OrderDetail == null) return;

        foreach (var detail in OrderDetail)
        {
            // ImageUrl is used as a path under a fixed storage host, so every line's image comes
            // from that host.
            var imageUrl = "https://s3.amazonaws.com/" + detail.ImageUrl;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mc-row product-detail-wrap secondary-font");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "mc-col-3 mc-col-sm-2");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "mc-image mc-image-fixed-small mc-image-fit-contain");
            if (PreventRedirect)
            {
                builder.OpenComponent<LazyLoadImage>(6);
                builder.AddComponentParameter(7, "Src", imageUrl);
                builder.AddComponentParameter(8, "Alt", detail.Description);
                builder.CloseComponent();
            }
            else
            {
                // A null Description leaves the last segment empty; for example, IdReference "ABC"
                // gives "/product/detail/ABC/".
                var productUrl = $"/product/detail/{detail.IdReference}/{detail.Description?.FriendlyQueryString()}";
                builder.OpenElement(9, "a");
                builder.AddAttribute(10, "href", productUrl);
                builder.OpenComponent<LazyLoadImage>(11);
                builder.AddComponentParameter(12, "Src", imageUrl);
                builder.AddComponentParameter(13, "Alt", detail.Description);
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(14, "\n");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "mc-col-9 mc-col-sm-10 product-detail");
            builder.OpenElement(17, "label");
            builder.AddAttribute(18, "class", "mc-label mc-label-title mc-label-no-margin");
            builder.OpenElement(19, "span");
            builder.AddAttribute(20, "class", "mc-badge-quantity");
            // The "0" format shows no decimals, so a fractional quantity is rounded, for example
            // 2.6 shows as "3".
            builder.AddContent(21, $"{detail.Quantity:0}");
            builder.CloseElement();
            builder.AddContent(22, detail.Description);
            builder.CloseElement();
            builder.AddMarkupContent(23, "\n");
            builder.OpenElement(24, "label");
            builder.AddAttribute(25, "class", "mc-label mc-label-card-price mc-label-no-margin");
            // "#,##0.##" groups thousands and shows at most two decimals with trailing zeros
            // dropped: 1234.5 shows as "1,234.5" and 1000 as "1,000", with separators taken from
            // the current culture.
            builder.AddContent(26, $"{_businessSettings.CurrencySymbol} {detail.UnitPriceAmount.ToString("#,##0.##")}");
            builder.CloseElement();
            builder.AddMarkupContent(27, "\n");
            builder.OpenElement(28, "label");
            builder.AddAttribute(29, "class", "mc-label mc-label-title-small mc-label-no-margin");
            builder.AddContent(30, detail.IdReference);
            builder.CloseElement();
            // When the sub-item list is null, the null-conditional compare is false, so nothing is
            // drawn for it.
            if (detail.ordersitemdetail?.Count > 0)
            {
                foreach (var itemDetail in detail.ordersitemdetail)
                {
                    builder.OpenElement(31, "label");
                    builder.AddAttribute(32, "class", "mc-label mc-label-title-small");
                    builder.AddContent(33, $"* {itemDetail.Quantity} x - {itemDetail.TitleText}");
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

/*
 * Draws a short order summary: thumbnails of at most four order lines, a badge with the total
 * quantity of all lines, and a fixed "Mostrar detalle" label. A null list draws nothing.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Pages.Checkout;

public class CheckoutProductSummaryDetails : ComponentBase
{
    [Inject]
    private IBusinessSettings _businessSettings { get; set; }
    [Parameter] public List<OrdersDetailModel> OrderDetail { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (OrderDetail == null) return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "order-detail-thumbnails");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "order-detail-thumb-imgs");
        // Only the first four lines get a thumbnail; lines beyond that still count toward the
        // total.
        foreach (var detail in OrderDetail.Take(4))
        {
            builder.OpenComponent<LazyLoadImage>(4);
            builder.AddComponentParameter(5, "Src", "https://s3.amazonaws.com/" + detail.ImageUrl);
            builder.AddComponentParameter(6, "Alt", detail.Description);
            builder.CloseComponent();
        }
        // DefaultIfEmpty gives a single zero for an empty list, so the total is 0; quantities 1
        // and 2.5 give 3.5, shown as "3.5" by the "0.##" format.
        var totalQuantity = OrderDetail.Select(m => m.Quantity).DefaultIfEmpty().Sum();
        builder.OpenElement(7, "span");
        builder.AddAttribute(8, "class", "_quantity");
        builder.AddContent(9, $"{totalQuantity:0.##}");
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n");
        builder.AddMarkupContent(11, "<label class=\"title-summary\">Mostrar detalle</label>");
        builder.CloseElement();
    }
}

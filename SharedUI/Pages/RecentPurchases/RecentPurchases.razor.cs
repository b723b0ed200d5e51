/*
 * Shows a fixed header with a back link to the root, then a responsive grid holding one
 * ProductCard per product. The list starts empty, so the first render, before the feed answers,
 * draws the header and an empty grid. OnInitializedAsync then fills the list with the feed's
 * best-selling products, and Blazor renders again when that task completes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.RecentPurchases;

[Route("/recentPurchases")]
public class RecentPurchases : ComponentBase
{
    [Inject] private IProductsFeed _productsFeed { get; init; }

    private List<ProductModel> _products { get; set; } = new(); 

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid container-lg my-4");
        builder.AddAttribute(2, "b-u6n76jkont");
        builder.AddMarkupContent(3,
            "<div class=\"row\" b-u6n76jkont><div class=\"col\" b-u6n76jkont><a href=\"/\" class=\"text-decoration-none text-reset\" b-u6n76jkont><i class=\"ph ph-caret-left display-5 text-reset\" b-u6n76jkont></i></a></div>\r\n" +
            "        <div class=\"col p-0 justify-content-center\" b-u6n76jkont><h1 class=\"text-end m-lg-0 m-sm-1 m-right-12\" b-u6n76jkont>Compras Recientes</h1></div>\r\n" +
            "        <hr b-u6n76jkont></div>\r\n    ");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "row");
        builder.AddAttribute(6, "b-u6n76jkont");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "col-12 col-xl-12");
        builder.AddAttribute(9, "b-u6n76jkont");
        builder.OpenElement(10, "section");
        builder.AddAttribute(11, "class", "grid-product-responsive");
        builder.AddAttribute(12, "b-u6n76jkont");

        // Every card shares sequence number 13 and has no key, so Blazor's diff matches cards to
        // products by their position in the list.
        foreach (var product in _products)
        {
            builder.OpenComponent<ProductCard>(13);
            builder.AddComponentParameter(14, "Product", product);
            builder.CloseComponent();
        }

        // The four closes unwind, innermost first, the section, the column div, the row div and
        // the outer container opened above.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        _products = await _productsFeed.GetMostSellerProducts(12, "Catalog");
    }
}

/*
 * Renders the featured-products page: a header with a back link to the root, a divider row, and a
 * responsive grid with one ProductCard per product. The product list starts empty, so the grid
 * stays blank at first. OnInitializedAsync then asks the products feed for a hard-coded set of six
 * product identifiers and replaces the list with the result, after which Blazor renders again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.FeaturedProducts;

[Route("/FeaturedProducts")]
public class FeaturedProducts : ComponentBase
{
    [Inject] private IProductsFeed _productsFeed { get; init; }

    private List<ProductModel> _products { get; set; } = new List<ProductModel>();

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container-fluid container-lg my-4");
        builder.AddAttribute(2, "b-ik6xao9buu");
        builder.AddMarkupContent(3,
            "<div class=\"row\" b-ik6xao9buu><div class=\"col\" b-ik6xao9buu><a href=\"/\" class=\"text-decoration-none text-reset\" b-ik6xao9buu><i class=\"ph ph-caret-left display-5 text-reset\" b-ik6xao9buu></i></a></div>\r\n" +
            "        <div class=\"col p-0 justify-content-center\" b-ik6xao9buu><h1 class=\"text-end m-lg-0 m-sm-1 m-right-12\" b-ik6xao9buu><strong b-ik6xao9buu>Productos Destacados</strong></h1></div></div>\r\n    ");
        builder.AddMarkupContent(4, "<div class=\"row my-4\" b-ik6xao9buu><hr b-ik6xao9buu></div>\r\n    ");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "row");
        builder.AddAttribute(7, "b-ik6xao9buu");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "col-12 col-xl-12");
        builder.AddAttribute(10, "b-ik6xao9buu");
        builder.OpenElement(11, "section");
        builder.AddAttribute(12, "class", "grid-product-responsive");
        builder.AddAttribute(13, "b-ik6xao9buu");

        // Cards all use sequence 14 with no key, so between renders they are matched to products
        // by position.
        foreach (var product in _products)
        {
            builder.OpenComponent<ProductCard>(14);
            builder.AddComponentParameter(15, "Product", product);
            builder.CloseComponent();
        }

        // Closes the section, column, row and container in the reverse of the order they were
        // opened.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
    
    protected override async Task OnInitializedAsync()
    {
        // These identifiers are the only ones requested, so changing which products are featured
        // means editing this list. The order shown is whatever order the feed returns.
        var items = new List<string>()
        {
            "03-0200025",
            "03-0100013",
            "03-0200015",
            "03-0200023",
            "01-0100009",
            "02-0100004"
        };

        _products = await _productsFeed.GetSelecteProductsAsync(items);
    }

}

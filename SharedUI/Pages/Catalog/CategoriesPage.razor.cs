/*
 * Renders a category landing page: the category's name and description, up to four subcategory
 * tiles with images, a "see more" link when more exist, and a best-seller list. OnInitialized
 * subscribes to the feed's best-seller and tree-ready events. Each parameter change requests the
 * tree, awaits the category's details and requests best sellers, and the two handlers store their
 * lists on the renderer's dispatcher and re-render. The tree section and the best-seller section
 * each render only once their own list is non-empty, so either can appear first.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using SharedUI.Shared;
using SharedUI.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedUI.Pages.Catalog;

[Route("/Catalog/Categories/{Catalog}/{Category}")]
public class CategoriesPage : ComponentBase, IDisposable
{
    [Parameter] public string Catalog { get; set; }
    [Parameter] public string Category { get; set; }
    [Inject] private ILocalizationService _localizationService { get; set; }
    [Inject] IWishList WishList { get; set; }
    [Inject] ICatalogFeed CatalogFeed { get; set; }
    public CategoriesModel CurrentCategory { get; set; }
    public CatalogModel CatalogModel { get; set; }
    public List<ProductModel> MostSellers { get; set; }
    public List<TreeCategoryModel> CategoryTree { get; set; }
    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Both handlers are attached before OnParametersSetAsync, so results requested there are
        // not missed.
        CatalogFeed.OnMostSellers += CatalogFeed_OnMostSellers;
        CatalogFeed.OnTreeCategoryReady += CatalogFeed_OnTreeCategoryReady;
        // An empty model gives the page something to read before GetCategory returns; the render
        // still guards CurrentCategory with ?.
        CurrentCategory = new CategoriesModel();
    }
    public void Dispose()
    {
        CatalogFeed.OnMostSellers -= CatalogFeed_OnMostSellers;
        CatalogFeed.OnTreeCategoryReady -= CatalogFeed_OnTreeCategoryReady;
    }
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // The tree request is started first and not awaited. The tree event can therefore fire at
        // any point during the two awaits that follow.
        FindCategories();
        CurrentCategory = await CatalogFeed.GetCategory(Category);
        // The return value is ignored; the page reads best sellers only from
        // CatalogFeed_OnMostSellers.
        await CatalogFeed.GetMostsSellers(Category);
        // Re-renders so that the fetched name and description replace the empty placeholder model.
        StateHasChanged();
    }
    private void CatalogFeed_OnTreeCategoryReady(object sender, List<TreeCategoryModel> tree)
    {
        InvokeAsync(() =>
        {
            CategoryTree = tree;
            StateHasChanged();
        });
    }
    /// <summary>
    /// Requests the tree for the current Catalog and Category; the result arrives through
    /// CatalogFeed_OnTreeCategoryReady, not from this call.
    /// </summary>
    public void FindCategories()
    {
        CatalogFeed.CategoryTreeWithEvent(this.Catalog, Category, false, true);
    }
    public void CatalogFeed_OnMostSellers(object sender, List<ProductModel> mostSellers)
    {
        InvokeAsync(() =>
        {
            MostSellers = mostSellers;
            StateHasChanged();
        });
    }
    /// <summary>
    /// Flips IsWish only when ToggleWish reports success: IsWish false with result true becomes
    /// true, and a false result leaves it unchanged. The work runs on the renderer's dispatcher,
    /// and the returned task is not awaited, so the caller returns before the toggle completes.
    /// </summary>
    public void InsertWish(ProductCatalogModel product)
    {
        InvokeAsync(async () =>
        {
            var result = await WishList?.ToggleWish(product);
            product.IsWish = result ? !product.IsWish : product.IsWish;
            StateHasChanged();
        });
    }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // One constant caps the tiles, drives the "see more" check and supplies the number in the
        // localized message, so these three always agree.
        const int shownCategories = 4;

        builder.OpenComponent<MainContent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            if (CategoryTree?.Count > 0)
            {
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "mc-col-12 mc-card-transparent secondary-font");
                content.OpenElement(4, "section");
                content.AddAttribute(5, "class", "mc-card");

                content.OpenElement(6, "label");
                content.AddAttribute(7, "class", "mc-label category-name");
                content.AddContent(8, CurrentCategory?.CategoryName);
                content.CloseElement();
                content.AddMarkupContent(9, "\r\n                ");

                content.OpenElement(10, "label");
                content.AddAttribute(11, "class", "mc-label category-description");
                content.AddContent(12, CurrentCategory?.CategoryDescription);
                content.CloseElement();
                content.AddMarkupContent(13, "\r\n\r\n                ");

                content.OpenElement(14, "div");
                content.AddAttribute(15, "class", "mc-row");
                // Take yields at most four entries, and fewer when the tree is shorter.
                foreach (var item in CategoryTree.Take(shownCategories))
                {
                    // Parents link to this page again at the deeper category, while leaves link
                    // straight to the product listing route.
                    var link = item.SubCategories?.Count > 0
                        ? $"/Catalog/Categories/{Catalog}/{item.CategoryCode}"
                        : $"/Catalog/Category/{Catalog}/{item.CategoryCode}/ALLBRANDS/0/0/0/1";

                    content.OpenElement(16, "div");
                    content.AddAttribute(17, "class", "mc-col-6 mc-col-md-4 mc-col-lg-3 category-wrap");
                    content.OpenElement(18, "a");
                    content.AddAttribute(19, "href", link);

                    content.OpenElement(20, "div");
                    content.AddAttribute(21, "class", "mc-image mc-image-medium");
                    content.OpenComponent<LazyLoadImage>(22);
                    // The image source is a fixed storage prefix joined to ImageFileName; a null
                    // file name leaves only the prefix.
                    content.AddComponentParameter(23, "Src", "https://s3.amazonaws.com/" + item.ImageFileName);
                    content.AddComponentParameter(24, "Alt", item.CategoryName);
                    content.CloseComponent();
                    content.CloseElement();
                    content.AddMarkupContent(25, "\r\n                                ");

                    content.OpenElement(26, "label");
                    content.AddAttribute(27, "class", "category-title-name");
                    content.AddContent(28, item.CategoryName);
                    content.CloseElement();

                    content.CloseElement();
                    content.CloseElement();
                }
                content.CloseElement();

                // The block appears only when entries were left out. For example, five entries
                // give four tiles plus this block, while exactly four entries show no link.
                if (CategoryTree.Count > shownCategories)
                {
                    content.OpenElement(29, "div");
                    content.AddAttribute(30, "class", "mc-row");
                    content.OpenElement(31, "div");
                    content.AddAttribute(32, "class", "mc-col-12");
                    content.OpenElement(33, "div");
                    content.AddAttribute(34, "class", "more-results");

                    content.OpenElement(35, "label");
                    content.AddAttribute(36, "class", "category-more-result");
                    // The tile count of 4 is passed as the format argument, and the category name
                    // follows in bold.
                    content.AddContent(37, string.Format(_localizationService.GetString("MoreThanResultsIn"), shownCategories));
                    content.AddContent(38, " ");
                    content.OpenElement(39, "b");
                    content.AddContent(40, CurrentCategory?.CategoryName);
                    content.CloseElement();
                    content.CloseElement();
                    content.AddMarkupContent(41, "\r\n                                ");

                    content.OpenElement(42, "a");
                    content.AddAttribute(43, "class", "category-more-result-link");
                    // Points to AllCategories for the same category, which lists every subcategory
                    // rather than the first four.
                    content.AddAttribute(44, "href", $"/Catalog/All/{Catalog}/{Category}");
                    // ToUpper uses the current culture's casing rules.
                    content.AddContent(45, _localizationService.GetString("SeeMore").ToUpper());
                    content.AddMarkupContent(46, " <span class=\"fa fa-chevron-right\"></span>");
                    content.CloseElement();

                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();
                }

                content.CloseElement();
                content.CloseElement();
            }

            // This section is independent of the tree section, so best sellers can show even while
            // the tree is still empty.
            if (MostSellers?.Count > 0)
            {
                content.OpenElement(47, "div");
                content.AddAttribute(48, "class", "mc-col-12 mc-card-transparent");
                content.OpenElement(49, "section");
                content.AddAttribute(50, "class", "mc-card");

                content.OpenElement(51, "label");
                content.AddAttribute(52, "class", "mc-label mc-label-title");
                content.AddContent(53, _localizationService.GetString("BestSellers"));
                content.CloseElement();
                content.AddMarkupContent(54, "\r\n                ");

                content.OpenComponent<ProductList>(55);
                content.AddComponentParameter(56, "ListProducts", MostSellers);
                content.CloseComponent();

                content.CloseElement();
                content.CloseElement();
            }
        }));
        builder.CloseComponent();
    }
}

/*
 * Renders a list of links to a catalogue's categories under a title, and renders nothing until the
 * category tree has arrived. OnInitialized subscribes to the feed's tree-ready event and sets a
 * default title. Each parameter change asks the feed for the tree of Catalog and Category, and
 * loads the current category's details when a Category is given. The event handler stores the tree
 * and re-renders, and BuildRenderTree then draws one row per tree entry.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using SharedUI.Shared.Controls;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace SharedUI.Pages.Catalog;


[Route("/Catalog/All/{Catalog}/{Category?}")]
public class AllCategories : ComponentBase, IDisposable
{
    [Parameter] public string Catalog { get; set; }
    [Parameter] public string Category { get; set; }
    [Inject] ILocalizationService _localizationService { get; set; }
    [Inject] ICatalogFeed _catalogFeed { get; set; }
    public CategoriesModel CurrentCategory { get; set; }
    public List<TreeCategoryModel> CategoryTree { get; set; }
    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Subscribing before OnParametersSetAsync runs means a tree event raised by the request
        // made there still reaches this page.
        _catalogFeed.OnTreeCategoryReady += CatalogFeed_OnTreeCategoryReady;
        CurrentCategory = new CategoriesModel();
        // With no Category the page lists the top level, so there is no name to fetch and a
        // localized generic title is used instead.
        if (string.IsNullOrEmpty(Category))
        {
            CurrentCategory.CategoryName = _localizationService.GetString("ExploreByCategories");
        }
    }
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // The tree is not taken from this call; it reaches CategoryTree only through
        // CatalogFeed_OnTreeCategoryReady.
        _catalogFeed.CategoryTreeWithEvent(Catalog, Category, false, true);

        if (!string.IsNullOrEmpty(Category))
        {
            CurrentCategory = await _catalogFeed.GetCategory(Category);
        }
        else
        {
            CurrentCategory = new CategoriesModel();
        }
    }
    private void CatalogFeed_OnTreeCategoryReady(object sender, List<TreeCategoryModel> tree)
    {
        // The event can be raised outside the renderer's context, so the assignment and
        // StateHasChanged are marshalled through InvokeAsync.
        InvokeAsync(() =>
        {
            CategoryTree = tree;
            StateHasChanged();
        });
    }
    public void Dispose()
    {
        _catalogFeed.OnTreeCategoryReady -= CatalogFeed_OnTreeCategoryReady;
    }
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // A null tree and an empty list both stop here, because null?.Count > 0 evaluates to
        // false.
        if (!(CategoryTree?.Count > 0))
        {
            return;
        }

        builder.OpenComponent<MainContent>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
        {
            // Falls back to the localized title when the fetched name is null, empty or only
            // whitespace; for example, a name of "  " trims to empty and shows the generic title.
            var title = string.IsNullOrEmpty(CurrentCategory?.CategoryName?.Trim())
                ? _localizationService.GetString("ExploreByCategories")
                : CurrentCategory.CategoryName;

            content.OpenElement(2, "div");
            content.AddAttribute(3, "class", "mc-col-12 mc-card-transparent");
            content.OpenElement(4, "section");
            content.AddAttribute(5, "class", "mc-card");

            content.OpenElement(6, "label");
            content.AddAttribute(7, "class", "mc-label mc-label-title");
            content.AddContent(8, title);
            content.CloseElement();
            content.AddMarkupContent(9, "\r\n\r\n                ");

            content.OpenElement(10, "div");
            content.AddAttribute(11, "class", "mc-row");
            foreach (var item in CategoryTree)
            {
                // Entries that have subcategories link back to this page one level deeper. Leaves
                // link to the product listing with fixed trailing segments; for example, code X
                // with no children gives /Catalog/Category/{Catalog}/X/ALLBRANDS/0/0/0/1.
                var link = item.SubCategories?.Count > 0
                    ? $"/Catalog/All/{Catalog}/{item.CategoryCode}"
                    : $"/Catalog/Category/{Catalog}/{item.CategoryCode}/ALLBRANDS/0/0/0/1";

                // The same sequence numbers repeat on every pass of the loop, which Blazor's
                // diffing accepts for elements emitted inside a loop.
                content.OpenElement(12, "div");
                content.AddAttribute(13, "class", "mc-col-12");
                content.OpenElement(14, "a");
                content.AddAttribute(15, "class", "mc-list-item");
                content.AddAttribute(16, "href", link);
                content.OpenElement(17, "label");
                content.AddAttribute(18, "class", "mc-list-item-title");
                content.AddContent(19, item.CategoryName);
                content.CloseElement();
                content.AddMarkupContent(20, "\r\n                                <span class=\"fa fa-chevron-right\"></span>");
                content.CloseElement();
                content.AddMarkupContent(21, "\r\n\r\n                            <span class=\"mc-divider\"></span>");
                content.CloseElement();
            }
            content.CloseElement();

            content.CloseElement();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}

/*
 * Renders one node of a category tree: a NavLink to the category's catalog page, a chevron toggle
 * when the node has subcategories, and an indented container holding a nested TreeCategories for
 * each subcategory. The Collapsed flag drives two CSS class strings that ShowCategory computes.
 * Clicking the chevron flips Collapsed and recomputes them. Children receive only Category and
 * Catalog, so each starts with Collapsed false.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Models;

namespace SharedUI.Pages.Catalog
{
    public class TreeCategories : ComponentBase
    {
        [Parameter]
        public TreeCategoryModel Category { get; set; }

        [Parameter]
        public string Catalog { get; set; }

        [Parameter]
        public bool Collapsed { get; set; }

        public string ShowCateryClass { get; set; }

        public string ChevronDown { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no Category, nothing at all is rendered for this node.
            if (Category == null)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "category-content");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "category-item");

            builder.OpenComponent<NavLink>(4);
            builder.AddComponentParameter(5, "class", "mc-list-item-title");
            // For example, Catalog "A" and CategoryCode "X" give
            // "/Catalog/Category/A/X/ALLBRANDS/0/0/0/1".
            builder.AddComponentParameter(6, "href", $"/Catalog/Category/{Catalog}/{Category.CategoryCode}/ALLBRANDS/0/0/0/1");
            // With NavLinkMatch.All, the link gets its active class only when the whole current
            // URL matches the href.
            builder.AddComponentParameter(7, "Match", RuntimeHelpers.TypeCheck<NavLinkMatch>(NavLinkMatch.All));
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(childBuilder =>
            {
                // Falls back to the code when the category has no name.
                childBuilder.AddContent(9, Category.CategoryName ?? Category.CategoryCode);
            }));
            builder.CloseComponent();

            // A null SubCategories makes the lifted comparison false, so leaf nodes get no
            // chevron.
            if (Category.SubCategories?.Count > 0)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "open-tree-category " + ChevronDown);
                builder.AddAttribute<MouseEventArgs>(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CollapseCategory));
                builder.AddMarkupContent(13, "<span class=\"fa fa-chevron-right\"></span>");
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n\r\n        ");

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "category-child-indent " + ShowCateryClass);
            // A null list is replaced by an empty one, so the indent div is still emitted, just
            // without children.
            foreach (TreeCategoryModel subCategory in Category.SubCategories ?? new List<TreeCategoryModel>())
            {
                builder.OpenComponent<TreeCategories>(17);
                builder.AddComponentParameter(18, "Category", RuntimeHelpers.TypeCheck<TreeCategoryModel>(subCategory));
                builder.AddComponentParameter(19, "Catalog", RuntimeHelpers.TypeCheck<string>(Catalog));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // When Collapsed is false, the class strings keep whatever values they already had.
            if (Collapsed)
            {
                ShowCategory();
            }
        }

        public void ShowCategory()
        {
            ShowCateryClass = Collapsed ? "show-nodes" : null;
            ChevronDown = Collapsed ? "chevron-down" : null;
            StateHasChanged();
        }

        public void CollapseCategory()
        {
            // This overwrites the parameter locally. If the parent later sets parameters again and
            // supplies Collapsed, that value replaces this one.
            Collapsed = !Collapsed;
            ShowCategory();
            StateHasChanged();
        }

    }
}

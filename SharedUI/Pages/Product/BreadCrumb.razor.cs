/*
 * Renders a product's category trail as a schema.org BreadcrumbList: a fixed home link, then one
 * link for each category after the first. When parameters are set, the path for ProductCode is
 * requested from the product feed without awaiting, so the first render shows only the home link.
 * The callback later fills CategoryPath and Catalog and asks for a re-render. Both click handlers
 * close the cascaded product modal, when there is one, before navigating, and category links build
 * their target from Catalog plus the clicked category's code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Product;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Product
{
    public class BreadCrumb : ComponentBase
    {
        #region Components

        /// <summary>
        /// Comes from an enclosing cascading value and may be absent, which is why both handlers
        /// reach HideModel through a null check.
        /// </summary>
        [CascadingParameter]
        public CascadingProductModal ProductModal { get; set; }

        #endregion

        #region Injects

        [Inject]
        private NavigationManager _navigationManager { get; set; }
        
        [Inject]
        private ILocalizationService _localizationService { get; set; }
        
        [Inject]
        private IProductsFeed _productFeed { get; set; }

        #endregion

        #region Parameters
        
        [Parameter]
        public string ProductCode { get; set; }

        [Parameter]
        public string Id { get; set; }

        #endregion

        #region Variables

        /// <summary>
        /// Null until the feed callback runs. The first element supplies Catalog and is never
        /// rendered as a crumb; the rest become list items.
        /// </summary>
        private List<CategoryPathModel> CategoryPath { get; set; }
        private string CategoryCode { get; set; }
        /// <summary>
        /// Code of the first path element, used as the catalog segment of every category link; it
        /// stays null until a path arrives.
        /// </summary>
        private string Catalog { get; set; }

        #endregion

        #region Lifecycle

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            // Not awaited: the lookup finishes in its callback, so this lifecycle method completes
            // before the path is known.
            GetCategoryPath();
        }

        #endregion

        #region Methods

        private void GetCategoryPath()
        {
            // With no product code nothing is requested, and any path loaded for an earlier
            // product stays as it was.
            if(string.IsNullOrEmpty(ProductCode))
                return;

            _productFeed.GetCategoryPath(ProductCode).RunAsync(path =>
            {
                // A null result becomes an empty list, so the render loop needs no extra null
                // check; Catalog is then null.
                CategoryPath = path ?? [];
                
                Catalog = CategoryPath.FirstOrDefault()?.CategoryCode;
                
                // InvokeAsync queues the re-render on the component's dispatcher, so it is
                // requested correctly even if the callback runs elsewhere.
                InvokeAsync(StateHasChanged);
            });
        }

        public void Click(CategoryPathModel breadcrumb)
        {
            ProductModal?.HideModel();

            // Example: with path [C1, C2, C3], Catalog is C1, so clicking C3 navigates to
            // /Catalog/Category/C1/C3/ALLBRANDS/0/0/0/1; the trailing segments are fixed.
            _navigationManager.NavigateTo($"/Catalog/Category/{Catalog}/{breadcrumb.CategoryCode}/ALLBRANDS/0/0/0/1");
        }

        public void ClickToHome()
        {
            ProductModal?.HideModel();
            
            _navigationManager.NavigateTo("/");
        }

        #endregion

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "ol");
            __builder.AddAttribute(1, "itemscope");
            __builder.AddAttribute(2, "itemtype", "https://schema.org/BreadcrumbList");
            __builder.AddAttribute(3, "class", "breadcrumb");
            __builder.AddMarkupContent(4, "<span itemprop=\"name\" class=\"d-none\">breadcrumb </span>\r\n\r\n    ");
            __builder.OpenElement(5, "li");
            __builder.OpenComponent<NavLink>(6);
            __builder.AddComponentParameter(7, "href", "/");
            __builder.AddComponentParameter(8, "class", "breadcrumb-nav");
            __builder.AddComponentParameter(9, "Match", NavLinkMatch.All);
            __builder.AddComponentParameter(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickToHome));
            __builder.AddComponentParameter(11, "title", _localizationService.GetString("Home", null));
            __builder.AddAttribute(12, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<PhosphorIcon>(13);
                __builder2.AddComponentParameter(14, "IconName", PhosphorIconNames.House);
                __builder2.AddComponentParameter(15, "Weight", IconWeight.Light);
                __builder2.AddComponentParameter(16, "CssClass", "ph-lg breadcrumb-house");
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            __builder.CloseElement();

            // Skip(1) drops the catalog element, and a null path yields no items, leaving only the
            // home link.
            foreach (var breadcrumb in CategoryPath?.Skip(1).ToList() ?? new List<CategoryPathModel>())
            {
                __builder.OpenElement(17, "li");
                __builder.AddAttribute(18, "itemprop", "itemListElement");
                __builder.AddAttribute(19, "itemscope", "");
                __builder.AddAttribute(20, "itemtype", "https://schema.org/ListItem");
                // Only the last element gets the active class: for [C1, C2, C3], C3 has index 2,
                // and 2 + 1 equals the count 3.
                __builder.AddAttribute(21, "class", CategoryPath.IndexOf(breadcrumb) + 1 == CategoryPath.Count ? "active" : "");
                // Keys each item by category code so the diff matches items across re-renders even
                // though every loop pass reuses the same sequence numbers; Blazor rejects
                // duplicate sibling keys, so codes must be unique within one path.
                __builder.SetKey(breadcrumb.CategoryCode);
                __builder.OpenElement(22, "span");
                __builder.AddAttribute(23, "itemprop", "name");
                __builder.AddAttribute(24, "class", "d-none");
                __builder.AddContent(25, breadcrumb.CategoryName);
                __builder.CloseElement();
                __builder.AddMarkupContent(26, "\r\n\r\n            ");
                __builder.OpenElement(27, "span");
                __builder.AddAttribute(28, "itemprop", "position");
                __builder.AddAttribute(29, "class", "d-none");
                // Index in the full path, so the first visible crumb gets position 1.
                __builder.AddContent(30, CategoryPath.IndexOf(breadcrumb));
                __builder.CloseElement();
                __builder.AddMarkupContent(31, "\r\n\r\n            ");
                __builder.OpenComponent<NavLink>(32);
                __builder.AddComponentParameter(33, "itemprop", CategoryPath.IndexOf(breadcrumb));
                __builder.AddComponentParameter(34, "title", breadcrumb.CategoryName);
                __builder.AddComponentParameter(35, "class", "breadcrumb-nav");
                // This href does nothing, so navigation comes only from the onclick handler, which
                // closes the modal and builds the category URL.
                __builder.AddComponentParameter(36, "href", "javascript:void(0)");
                __builder.AddComponentParameter(37, "Match", NavLinkMatch.All);
                __builder.AddComponentParameter(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Click(breadcrumb)));
                __builder.AddAttribute(39, "ChildContent", (RenderFragment)(__builder2 =>
                {
                    __builder2.OpenElement(40, "span");
                    __builder2.AddContent(41, breadcrumb.CategoryName);
                    __builder2.CloseElement();
                }));
                __builder.CloseComponent();
                __builder.CloseElement();
            }

            __builder.CloseElement();
        }
    }
}

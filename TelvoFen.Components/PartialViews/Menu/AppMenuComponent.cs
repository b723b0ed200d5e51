/*
 * Draws a side menu with an overlay, a title bar and the app menu items, plus, when enabled, up to
 * four most viewed products as product cards. Items, products and the open state arrive through
 * the "AppMenu", "MostViewedProducts" and "ToggleNavMenu" messages, and each handler stores the
 * value and calls Refresh to redraw. When CollapseNavMenu is true the "lateral-menu-open" class is
 * added, and clicks on the overlay or anywhere in the item list flip that flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Base;
using TelvoFen.Components.PartialViews.Header;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvoFen.Components.PartialViews.Menu
{
    public class AppMenuComponent : HeaderComponentBase, IDisposable
    {
        /// <summary>
        /// True means the open class is applied; OnInitialized overrides this initializer to false,
        /// so the menu starts without that class.
        /// </summary>
        private bool CollapseNavMenu { get; set; } = true;

        private string NavMenuCssClass => CollapseNavMenu?"lateral-menu-open":string.Empty;
        
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "lateral-menu " + NavMenuCssClass + " " + AllCssClasses);
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "overlapping-side");
            // Clicking the overlay beside the menu flips the open state, so an open menu closes.
            __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ToggleNavMenu)));
            __builder.CloseElement();
            __builder.AddMarkupContent(5, "\r\n\r\n    ");
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "body-menu");
            __builder.OpenElement(8, "div");
            __builder.AddAttribute(9, "class", "lateral-menu-top-bar");
            __builder.OpenElement(10, "label");
            __builder.AddAttribute(11, "class", "nav-link-account");
            __builder.AddContent(12, MenuTitle);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(13, "\r\n\r\n        ");
            __builder.OpenElement(14, "ul");
            __builder.AddAttribute(15, "class", "nav menu-items");
            // The whole list handles clicks, so choosing any item also flips the state, and an
            // open menu closes as its link is followed.
            __builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Action(ToggleNavMenu)));
            // A null item list renders no entries; items are sorted by Order, then hidden ones are
            // dropped.
            foreach (var item in (AppMenuItems ?? new List<Models.Menu.MenuItems>()).OrderBy(_item => _item.Order).Where((_item => _item.IsVisible)))
            {
                __builder.OpenElement(17, "li");
                __builder.AddAttribute(18, "class", "nav-item");
                __builder.OpenElement(19, "a");
                __builder.AddAttribute(20, "class", "nav-link " + item.ItemClassName);
                __builder.AddAttribute(21, "href", item.Href);
                __builder.AddAttribute(22, "target", item.Target);
                __builder.OpenElement(23, "span");
                __builder.AddAttribute(24, "class", item.IconClassName);
                __builder.AddAttribute(25, "aria-hidden", "true");
                __builder.CloseElement();
                __builder.AddContent(26, " ");
                __builder.AddContent(27, item.ItemName);
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The products section needs three things: the PWADisableCatalog feature is absent,
            // ShowMostViewedProducts is true, and the list holds at least one product.
            if (!this.HasFeature("PWADisableCatalog"))
            {
                if (ShowMostViewedProducts)
                {
                    // With a null list the comparison null > 0 is false, so the section is skipped
                    // rather than failing.
                    if (MostViewedProducts?.Count() > 0)
                    {
                        __builder.OpenElement(30, "li");
                        __builder.AddAttribute(31, "class", "nav-item-product");
                        __builder.AddMarkupContent(32, "<div class=\"mc-divider\"></div>\r\n                        ");
                        __builder.OpenElement(33, "label");
                        __builder.AddAttribute(34, "class", "mc-item-item");
                        __builder.AddContent(35, MostViewedProductsTitle);
                        __builder.CloseElement();
                        __builder.AddMarkupContent(36, "\r\n                        ");
                        __builder.OpenElement(37, "div");
                        __builder.AddAttribute(38, "class", "mc-card-body");
                        __builder.OpenElement(39, "div");
                        __builder.AddAttribute(40, "class", "mc-row");
                        // Only the first four products are shown; if ten products are received,
                        // six are never drawn.
                        foreach (var product in (MostViewedProducts).Take(4))
                        {
                            __builder.OpenElement(41, "div");
                            __builder.AddAttribute(42, "class", "mc-col-12");
                            __builder.OpenComponent<TelvoFen.Components.Shared.ProductCard>(43);
                            __builder.AddComponentParameter(44, "Product", product);
                            __builder.AddComponentParameter(45, "ShowDiscount", true);
                            __builder.AddComponentParameter(46, "ShowPrice", true);
                            __builder.AddComponentParameter(47, "ShowProductName", true);
                            __builder.AddComponentParameter(48, "ShowWishListIcon", true);
                            __builder.CloseComponent();
                            __builder.CloseElement();
                        }
                        __builder.CloseElement();
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                }
            }
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // Clears the open class before the first render.
            CollapseNavMenu = false;
            MessagingCenter.Subscribe<List<Models.Menu.MenuItems>>(this, "AppMenu", SetAppMenu, true);
            MessagingCenter.Subscribe<List<Models.Product.ProductModel>>(this, "MostViewedProducts", SetMostViewedProducts, true);
            // Any "ToggleNavMenu" message flips the state, and its bool payload is ignored.
            MessagingCenter.Subscribe<bool>(this, "ToggleNavMenu", ToggleNavMenu, false);
            base.OnInitialized();
        }

        public void ToggleNavMenu() {
            // This flips rather than sets, so two toggles in a row leave the menu as it was.
            CollapseNavMenu = !CollapseNavMenu;
            Refresh();
        }

        public void ToggleNavMenu(object sender, bool e) {
            ToggleNavMenu();
        }

        private void SetAppMenu(object sender, List<Models.Menu.MenuItems> menuItems)
        {
            // The received list replaces the previous one wholesale; entries are not merged.
            AppMenuItems = menuItems;
            Refresh();
        }

        private void SetMostViewedProducts(object sender, List<Models.Product.ProductModel> products)
        {
            MostViewedProducts = products;
            Refresh();
        }

        void IDisposable.Dispose() {
            MessagingCenter.Unsubscribe<AppMenuComponent>(this);
        }
    }
}

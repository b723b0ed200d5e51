/*
 * Renders a signed-in user's saved products as cards once the wish-list service reports them, and
 * renders nothing before then. On initialization the page subscribes to the service's result event
 * and then asks for the list. The event handler stores the list and re-renders on the component's
 * dispatcher. Each card's buttons pass that card's product code to the cart or wish-list service.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Product
{
    /// <summary>
    /// [Authorize] marks the route as needing a signed-in user. The page makes no check of its own.
    /// </summary>
    [Route("/WishList")]
    [Authorize]
    public class WishListPage : ComponentBase, IDisposable
    {
        /// <summary>
        /// The markup depends on UserWishList alone, so it changes only when that list changes and
        /// a render follows.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // A null list gives a null Count, and null > 0 is false. So a null list and an empty
            // list both render an empty page, with no message and no continue-shopping link.
            if(UserWishList?.Count > 0)
            {
                __builder.OpenComponent<MainContent>(0);
                __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenElement(2, "div");
                    __builder2.AddAttribute(3, "class", "mc-col-12 wish-list");
                    __builder2.OpenElement(4, "section");
                    __builder2.AddAttribute(5, "class", "mc-card ");
                    __builder2.OpenElement(6, "label");
                    __builder2.AddAttribute(7, "class", "mc-label mc-label-title");
                    __builder2.AddContent(8, _localizationService.GetString("WishList"));
                    __builder2.CloseElement();
                    // The foreach variable is new on each pass, so each click lambda below
                    // captures its own product rather than the last one.
                    foreach(var product in UserWishList)
                    {
                        __builder2.OpenElement(9, "div");
                        __builder2.AddAttribute(10, "class", "mc-row product-detail-wrap secondary-font ");
                        __builder2.OpenElement(11, "div");
                        __builder2.AddAttribute(12, "class", "mc-col-3");
                        __builder2.OpenElement(13, "div");
                        __builder2.AddAttribute(14, "class", "mc-image mc-image-small mc-image-fit-contain");
                        __builder2.OpenElement(15, "a");
                        // Builds /product/detail/{code}/{slug}. When ProductName is null the slug
                        // is empty, so the link ends with a slash, for example
                        // /product/detail/ABC/.
                        __builder2.AddAttribute(16, "href", ("/product/detail/" + product.ProductCode + "/" + product.ProductName?.FriendlyQueryString()));
                        __builder2.OpenElement(17, "img");
                        // The image address goes in data-src rather than src. ResourceLink is
                        // appended to the host prefix exactly as it is.
                        __builder2.AddAttribute(18, "data-src", "https://s3.amazonaws.com/" + product.ResourceLink);
                        __builder2.AddAttribute(19, "alt", product.ProductName);
                        __builder2.AddAttribute(20, "loading", "lazy");
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(21, "\r\n                        ");
                        __builder2.OpenElement(22, "div");
                        __builder2.AddAttribute(23, "class", "mc-col-9 product-detail");
                        __builder2.OpenElement(24, "label");
                        __builder2.AddAttribute(25, "class", "mc-label mc-label-title mc-label-no-margin");
                        __builder2.AddContent(26, product.ProductName);
                        __builder2.CloseElement();
                        // Whenever the business settings have the PWAHidePrice feature, the price
                        // label is left out entirely rather than left blank.
                        if(!BusinessSettings.HasFeature("PWAHidePrice"))
                        {
                            __builder2.OpenElement(27, "label");
                            __builder2.AddAttribute(28, "class", "mc-label mc-label-card-price mc-label-no-margin");
                            // The format keeps group separators and at most two decimals, and
                            // drops trailing zeros. For example, 1234.5 shows as 1,234.5, 1234 as
                            // 1,234 and 0.456 as 0.46. The separators come from the current
                            // culture.
                            __builder2.AddContent(29,  BusinessSettings.CurrencySymbol + " " + product.Price.ToString("#,##0.##"));
                            __builder2.CloseElement();
                        }
                        __builder2.OpenElement(30, "label");
                        __builder2.AddAttribute(31, "class", "mc-label mc-label-title-small mc-label-no-margin");
                        __builder2.AddContent(32, product.ProductCode);
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(33, "\r\n\r\n                            ");
                        __builder2.OpenElement(34, "div");
                        __builder2.AddAttribute(35, "class", "controls-wrap");
                        __builder2.OpenElement(36, "button");
                        __builder2.AddAttribute(37, "class", "btn-action wishlist-btn-add-to-card");
                        // The callback is created with this as its receiver, so the page
                        // re-renders after AddToCart runs.
                        __builder2.AddAttribute(38, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => this.Cart.AddToCart(product.ProductCode, 1, product.ProductType, "")));
                        __builder2.AddContent(39, new Microsoft.AspNetCore.Components.MarkupString(@"<i class=""fa fa-shopping-cart""></i>"));
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(40, "\r\n                        ");
                        __builder2.OpenElement(41, "button");
                        __builder2.AddAttribute(42, "class", "wishlist-btn-remove");
                        // The page never edits UserWishList itself. A removed card disappears only
                        // once the list the page holds changes, for example through a new
                        // OnResultWishList result.
                        __builder2.AddAttribute(43, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => WishList.DeleteWish(product.ProductCode)));
                        __builder2.AddContent(44, new Microsoft.AspNetCore.Components.MarkupString(@"<i class=""fa fa-times""></i>"));
                        __builder2.CloseElement();
                        __builder2.CloseElement();
                    }
                    __builder2.OpenElement(45, "div");
                    __builder2.AddAttribute(46, "class", "mc-col-12");
                    __builder2.OpenComponent<Microsoft.AspNetCore.Components.Routing.NavLink>(47);
                    __builder2.AddComponentParameter(48, "class", "mc-btn mc-btn-primary wish-btn-continue-shopping");
                    __builder2.AddComponentParameter(49, "href", "/");
                    // NavLinkMatch.All marks the link active only when the URL is exactly "/", so
                    // on this page it never gets the active class.
                    __builder2.AddComponentParameter(50, "Match", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.Routing.NavLinkMatch.All));
                    __builder2.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.AddContent(52, _localizationService.GetString("ContinueShopping"));
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                }
                ));
                __builder.CloseComponent();
            }
        }
        #pragma warning disable 1998
        /// <summary>
        /// Stays null until the first OnResultWishList result arrives, and while it is null nothing
        /// is drawn.
        /// </summary>
        public List<ProductModel> UserWishList { get; set; }

        /// <summary>
        /// Subscribing before calling GetWishList means a result raised during that call is still
        /// caught.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            WishList.OnResultWishList += WishList_OnResultWishList;
            WishList.GetWishList();
        }

        public void Dispose()
        {
            WishList.OnResultWishList -= WishList_OnResultWishList;
        }

        /// <summary>
        /// The event may be raised off the renderer's context, so the assignment and
        /// StateHasChanged go through InvokeAsync. The list passed in is kept by reference and
        /// replaces the previous one.
        /// </summary>
        private void WishList_OnResultWishList(object sender, List<ProductModel> wishList)
        {
            this.InvokeAsync(() => {
                UserWishList = wishList;
                StateHasChanged();
            });
        }

        /// <summary>
        /// Injected services are set before OnInitialized runs, and the subscription there relies
        /// on that.
        /// </summary>
        [Inject]
        private ILocalizationService _localizationService { get; set; }

        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }

        [Inject]
        ICart Cart { get; set; }

        [Inject]
        private IWishList WishList { get; set; }

    }
}

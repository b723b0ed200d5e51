/*
 * Renders one product tile for a listing: a detail link, a lazily loaded image, the name, the
 * formatted price and an add-to-cart button. On initialization it turns the incoming Product into
 * the component-level ProductModel. That step computes the detail URL, the image URL, the price
 * with or without tax, and the discount labels from the injected business settings. The markup
 * reads only that derived model, never Product directly. The model also carries ToggleToWishList
 * as a delegate, so the wish-list toggle travels with it into StyleButton.
 */
using Microsoft.AspNetCore.Components;

using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Rendering;

using TelvoFen.Components.Utils;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Localization;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Components.ViewModels;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.PartialViews.Product.Design.Button;
using SharedUI.Analytics.Services;
using SharedUI.Analytics.Extensions;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Shared.Controls
{
    public class ProductCard : ComponentBase
    {
        [Inject]
        private IAnalyticsService _analytics { get; set; }
        [Inject]
        private IBusinessSettings _businessSettings { get; set; }
        [Inject]
        private IInfoUser _userInfo { get; set; }
        [Inject]
        private IWishList _wishList { get; set; }
        [Inject]
        private AuthenticationStateProvider AuthenticationStateProvider { get; set; }

        [Parameter]
        public TelvoFen.Shared.Models.ProductModel Product { get; set; }

        [Parameter]
        public DateTime ServerDate { get; set; }

        [CascadingParameter]
        private IComponentConfiguration ComponentConfiguration { get; set; }

        /// <summary>
        /// Derived view model that BuildRenderTree dereferences, so it must exist before the first
        /// render, which OnInitialized guarantees.
        /// </summary>
        private TelvoFen.Components.Models.Product.ProductModel ProductComponentModel { get; set; }

        [Parameter]
        public bool ShowProductName { get; set; } = true;

        [Parameter]
        public bool ShowProductPrice { get; set; } = true;

        /// <summary>
        /// The sequence numbers are fixed per source position, not runtime counters. Blazor diffs
        /// renders by them, so new markup needs new unique numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "category-product-card-container");

            // The link is emitted empty and closed at once, as a sibling of the image and info
            // blocks rather than a wrapper around them.
            builder.OpenElement(2, "a");
            builder.AddAttribute(3, "href", ProductComponentModel.UrlDetail);
            builder.AddAttribute(4, "class", "detail-link");
            builder.CloseElement();
            builder.AddMarkupContent(5, "\r\n\r\n    ");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "product-image-container");
            builder.OpenComponent<LazyLoadImage>(8);
            builder.AddComponentParameter(9, "Src", ProductComponentModel.UrlImage);
            builder.AddComponentParameter(10, "Alt", ProductComponentModel.ProductName);
            builder.AddComponentParameter(11, "Class", "img-fluid");
            builder.AddComponentParameter(12, "ThumbnailsImage", ProductComponentModel.ThumbnailsImage);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n    ");

            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "product-info-container");
            if (ShowProductName)
            {
                builder.OpenElement(16, "span");
                builder.AddAttribute(17, "class", "product-name");
                builder.AddContent(18, ProductComponentModel.ProductName);
                builder.CloseElement();
            }
            builder.AddMarkupContent(19, "\r\n\r\n        ");

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "product-price-button");
            if (ShowProductPrice)
            {
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "product-price-span mb-2");
                builder.AddContent(24, ProductComponentModel.PriceFormatted);
                builder.CloseElement();
            }
            builder.AddMarkupContent(25, "\r\n            ");
            builder.OpenComponent<StyleButton>(26);
            builder.AddComponentParameter(27, "Product", ProductComponentModel);
            builder.AddComponentParameter(28, "ButtonType", "AddToCart");
            builder.AddComponentParameter(29, "Title", "Agregar al carrito");
            builder.AddComponentParameter(30, "Class", "z-index-1");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            // The model is built here and rebuilt in OnParametersSet, so later changes to Product
            // or ServerDate are reflected.
            BuildProductModel();
            base.OnInitialized();
        }

        protected override void OnParametersSet()
        {
            BuildProductModel();
            base.OnParametersSet();
        }

        private void BuildProductModel()
        {
            // UrlDetail is the code plus the friendly form of the name. A null name still leaves a
            // trailing slash, as in "/Product/Detail/A12/". UrlImage is ResourceLink appended to a
            // fixed storage host. Discount stays null unless WithDiscount is true and Discount is
            // non-null; the short-circuit keeps the body from touching a null Discount. Type
            // "DOLAR" gives a fixed amount, so 5 becomes "-$5". Any other type treats the value as
            // a fraction, so 0.15 becomes "-15%". PriceDiscountFormatted reads
            // Product.DiscountValue, not Discount.DiscountValue.
            ProductComponentModel = new TelvoFen.Components.Models.Product.ProductModel
            {
                ToggleToWishList = ToggleToWishList,
                HasDiscount = Product.WithDiscount,
                IsAuthenticated = _userInfo.IsAuthenticated,
                InWishList = Product.IsWish,
                Quantity = Product.Quantity,
                ProductType = Product.ProductType,
                InStock = Product.InStock,
                ShowPrice = true,
                ProductCode = Product.ProductCode,
                ProductName = Product.ProductName,
                UrlDetail = "/Product/Detail/" + Product.ProductCode + "/" + (Product.ProductName?.FriendlyQueryString() ?? string.Empty),
                UrlImage = "https://s3.amazonaws.com/" + Product.ResourceLink,
                ServerTime = ServerDate,
                Discount = !Product.WithDiscount || Product.Discount is null ? null : new TelvoFen.Components.Models.Product.DiscountModel
                {
                    PromotionEndsInLabel = LocalizationService.GetString("PromotionEndsInLabel"),
                    EndDate = Product.Discount.EndDate,
                    DiscountValueFormatted = Product.Discount.RoyaltiesType == "DOLAR" ? "-" + _businessSettings.CurrencySymbol + Product.Discount.DiscountValue.ToString("#,##0.##") : "-" + (Product.Discount.DiscountValue * 100m).ToString("#,##0.##") + "%",
                    PriceDiscountFormatted = _businessSettings.CurrencySymbol + " " + Product.DiscountValue.ToString("#,##0.##"),
                    ShowDealExpiryTimer = Product.Discount.ShowDealExpiryTimer,
                }
            };

            // BusinessTax is a percentage added on top of the price. For example, price 100 and
            // tax 12 give 100 + 100 × 0.12 = 112, shown as "$ 112". The format "#,##0.##" adds
            // group separators and at most two decimals, so 1234.5 shows as "1,234.5".
            if (Product.CollectTax)
            {
                ProductComponentModel.PriceFormatted = _businessSettings.CurrencySymbol + " " + (Product.Price + (Product.Price * (_businessSettings.BusinessTax / 100m))).ToString("#,##0.##");
            }
            else
            {
                ProductComponentModel.PriceFormatted = _businessSettings.CurrencySymbol + " " + Product.Price.ToString("#,##0.##");
            }

            // This only queues a render. During OnInitialized the first render follows anyway.
            StateHasChanged();
        }

        /// <summary>
        /// The shared wish-list service does the toggle. The returned Action decides the flag:
        /// "Inserted" sets it, and any other value, whatever Success says, clears it. The flag is
        /// written to both the view model and the caller's Product object, so both agree after the
        /// call.
        /// </summary>
        private async Task<(bool Success, string Action)> ToggleToWishList(string productCode)
        {
            (bool Success, string Action) result = await _wishList.ToggleToWishList(productCode);
            ProductComponentModel.InWishList = result.Action == "Inserted";
            Product.IsWish = result.Action == "Inserted";

            // An analytics event is sent only for an insertion and only when the cascaded
            // configuration reports IsOnline. It reports the untaxed Product.Price. The call is
            // awaited before the result is returned.
            if (result.Action == "Inserted" && ProductComponentModel.InWishList && ComponentConfiguration.IsOnline)
            {
                await _analytics.TrackAddToWishListEvent(Product.ProductCode, Product.ProductName, "", _businessSettings.CurrencyCode, Product.Price, 1, 0, _businessSettings.FacebookPixelSettings);
            }

            return result;
        }
    }
}

/*
 * Shows one featured product as a titled card with an optional link button. The product arrives
 * through the messaging center under the "DealOfTheDay" message, and the handler stores it and
 * calls Refresh. Until a product is set, the render method produces no markup at all. The
 * subscription is made on initialization and released in Dispose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Shared;

namespace TelvoFen.Components.PartialViews.DealOfTheDay
{
    /// <summary>
    /// Component
    /// </summary>
    public class DealOfTheDayComponent : DealOfTheDayComponentBase, IDisposable
    {
        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With no product there is no section element, so the title and button are hidden as
            // well.
            if (Product is null)
                return;

            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            builder.AddAttribute(3, "tabindex", "0");
            builder.AddAttribute(4, "data-title", DraggableComponentTitle);
            builder.AddAttribute(5, "data-id", Component.Id);
            builder.AddAttribute(6, "class", $"mc-card {AllCssClasses}");
            builder.AddMultipleAttributes(7, Attributes);

            builder.OpenElement(8, "h1");
            builder.AddAttribute(9, "class", $"mc-label mc-label-title {HorizontalAlignCssClass}");
            builder.AddContent(10, DealOfTheDayTitle);
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n\r\n\r\n        ");

            builder.OpenComponent<ProductCard>(12);
            builder.AddComponentParameter(13, "Product", Product);
            builder.AddComponentParameter(14, "ShowDiscount", ShowDiscount);
            // Zero gives no class; any other value n becomes "radius-xn", so 3 gives "radius-x3".
            builder.AddComponentParameter(15, "RoundedImage", RoundedImage == 0 ? string.Empty : $"radius-x{RoundedImage}");
            builder.AddComponentParameter(16, "ShowPrice", ShowPrice);
            builder.AddComponentParameter(17, "StretchImage", StretchImage);
            builder.AddComponentParameter(18, "ShowProductName", ShowProductName);
            builder.AddComponentParameter(19, "ShowWishListIcon", ShowWishListIcon);
            builder.CloseComponent();

            // The link button appears only when MoreTitle is non-empty, and it points at the
            // product's detail URL.
            if (!string.IsNullOrEmpty(MoreTitle))
            {
                builder.OpenElement(20, "a");
                builder.AddAttribute(21, "class", $"mc-btn {ButtonStyle}");
                builder.AddAttribute(22, "href", Product?.UrlDetail);
                builder.AddContent(23, MoreTitle);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        #endregion

        #region Internal methods

        protected override void OnInitialized()
        {
            base.OnInitialized();

            MessagingCenter.Subscribe<ProductModel>(this, "DealOfTheDay", SetMostViewedProducts, true);
        }

        /// <summary>
        /// Runs for each "DealOfTheDay" message; the latest product replaces the previous one
        /// before Refresh is called.
        /// </summary>
        private void SetMostViewedProducts(object sender, ProductModel product)
        {
            Product= product;

            Refresh();
        }

        /// <summary>
        /// Explicit interface implementation that Blazor calls when the component is removed.
        /// </summary>
        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<DealOfTheDayComponent>(this);
        }
        #endregion
    }
}

/*
 * Renders one of several product action controls chosen by ButtonType and keeps them tied to the
 * cart through a messaging center. The control subscribes to a per-product message that reports
 * what is already in the cart, which seeds Quantity and ItemCart. User actions change Quantity and
 * then send an "UpsertInCart" message carrying that quantity. The stepper-only variant sends it
 * through a one-second TimerUtils call. The standard button adds one and sends at once. The
 * stepper plus button variant sends only when the button is clicked. The three cart variants
 * render nothing unless the product has stock.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System;
using System.Web;
using TelvoFen.Components.Enums;

namespace TelvoFen.Components.PartialViews.Product.Design.Button
{
    public class StyleButton : ComponentBase, IDisposable
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Any ButtonType other than the three cart variants, including null, falls to the
            // default detail link.
            switch (ButtonType)
            {
                case "AddToCart":
                    // A null Product counts as quantity 0 and not in stock, so nothing renders,
                    // and the this.Product.Quantity reads below are never reached with a null
                    // Product. Quantity 5 with InStock false also renders nothing.
                    if((this.Product?.Quantity ?? 0) > 0 && (this.Product?.InStock ?? false))
                    {
                        __builder.OpenElement(0, "div");
                        __builder.AddAttribute(1, "class", "d-flex flex-column gap-3 align-items-center group-add-cart");
                        __builder.OpenComponent<TelvoFen.Components.Shared.Controls.Stepper>(2);
                        __builder.AddComponentParameter(3, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(decimal.Zero));
                        // The stepper is bounded from 0 to the product's stock in steps of 1.
                        __builder.AddComponentParameter(4, "Max", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(this.Product.Quantity));
                        __builder.AddComponentParameter(5, "Step", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(decimal.One));
                        __builder.AddComponentParameter(6, "Quantity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(Quantity));
                        // Here a stepper change only stores the value, cut to an int (2.7 becomes
                        // 2). Nothing is sent until the button below is clicked.
                        __builder.AddComponentParameter(7, "QuantityChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<decimal>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, (decimal quantity) => { Quantity = (int)quantity; ; })));
                        __builder.CloseComponent();
                        __builder.AddMarkupContent(8, "\r\n\r\n                ");
                        __builder.OpenElement(9, "button");
                        __builder.AddAttribute(10, "class", "product-card-button text-center");
                        __builder.AddAttribute(11, "href", this.Product?.UrlDetail);
                        __builder.AddAttribute(12, "aria-label", Title);
                        // The click sends whatever Quantity the stepper last set.
                        __builder.AddAttribute(13, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddToCart));
                        __builder.AddContent(14, Title);
                        __builder.CloseElement();
                        __builder.CloseElement();
                    }
                    break;

                case "OnlyStepper":
                    if((this.Product?.Quantity ?? 0) > 0 && (this.Product?.InStock ?? false))
                    {
                        __builder.OpenElement(15, "div");
                        __builder.AddAttribute(16, "class", "d-flex flex-column gap-3 align-items-center group-add-cart");
                        __builder.OpenComponent<TelvoFen.Components.Shared.Controls.Stepper>(17);
                        __builder.AddComponentParameter(18, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(decimal.Zero));
                        __builder.AddComponentParameter(19, "Max", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(this.Product.Quantity));
                        __builder.AddComponentParameter(20, "Step", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(decimal.One));
                        __builder.AddComponentParameter(21, "Quantity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<decimal>(Quantity));
                        // Unlike the AddToCart variant, each stepper change goes through OnChange,
                        // which also schedules the send.
                        __builder.AddComponentParameter(22, "QuantityChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<decimal>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<decimal>(this, OnChange)));
                        __builder.CloseComponent();
                        __builder.CloseElement();
                    }
                    break;

                case "StandardAddCartButton":
                    if((this.Product?.Quantity ?? 0) > 0 && (this.Product?.InStock ?? false))
                    {
                        __builder.OpenElement(23, "button");
                        // The caller's Class comes first and the fixed flex layout classes are
                        // appended to it.
                        __builder.AddAttribute(24, "class", Class + " d-inline-flex align-items-center gap-2");
                        __builder.AddAttribute(25, "title", Title);
                        __builder.AddAttribute(26, "type", "button");
                        // Each click raises the quantity by one from the last known cart quantity
                        // and sends it.
                        __builder.AddAttribute(27, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, AddToCartStandard));
                        __builder.OpenComponent<TelvoFen.Components.Shared.Icons.PhosphorIcon>(28);
                        __builder.AddComponentParameter(29, "IconName", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TelvoFen.Components.Enums.PhosphorIconNames>(TelvoFen.Components.Enums.PhosphorIconNames.ShoppingCart));
                        __builder.AddComponentParameter(30, "Weight", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TelvoFen.Components.Models.Controls.IconWeight>(TelvoFen.Components.Models.Controls.IconWeight.Bold));
                        __builder.CloseComponent();
                        __builder.AddContent(31, " ");
                        __builder.AddContent(32, Title);
                        __builder.CloseElement();
                    }
                    break;

                default:
                    // The default link renders whatever the stock is, and points to the product
                    // detail page.
                    __builder.OpenElement(33, "a");
                    __builder.AddAttribute(34, "class", "product-card-button  text-center");
                    __builder.AddAttribute(35, "href", this.Product?.UrlDetail);
                    __builder.AddAttribute(36, "aria-label", Title);
                    __builder.AddContent(37, Title);
                    __builder.CloseElement();
                    break;
            }
        }

        [Parameter]
        [EditorRequired]
        public ProductModel Product { get; set; }

        [Parameter]
        [EditorRequired]
        public string ButtonType { get; set; }

        [Parameter]
        [EditorRequired]
        public string Title { get; set; }

        [Parameter]
        [EditorRequired]
        public string Class { get; set; }

        /// <summary>
        /// The last cart state received for this product. It stays null until a message arrives,
        /// and its GroupItemId is sent along with each upsert.
        /// </summary>
        public ProductInCart ItemCart { get; set; }

        /// <summary>
        /// The absolute quantity to send. It is seeded from cart messages and changed by the
        /// stepper or the standard button.
        /// </summary>
        private int Quantity { get; set; }

        private bool Loading { get; set; }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // This runs on every parameter update, so the earlier subscription is removed before
            // subscribing for the current product.
            _messagingCenter.Unsubscribe<StyleButton>(this);
            if (this.Product != null)
            {
                // The key is per product, e.g. code "P1" gives "ProductInCart_P1", so only this
                // product's cart updates reach CheckInCart.
                _messagingCenter.Subscribe<ProductInCart>(this, "ProductInCart_" + this.Product.ProductCode, CheckInCart, false);
            }
        }

        private void CheckInCart(object sender, ProductInCart detail)
        {
            ItemCart = detail;
            // A null detail means the product is not in the cart, so Quantity resets to 0.
            Quantity = ItemCart?.Quantity ?? 0;
            // StateHasChanged goes through InvokeAsync because the message may arrive off the
            // component's render context.
            InvokeAsync(StateHasChanged);
        }

        private void OnChange(decimal quantity)
        {
            Quantity = (int)quantity;
            // AddToCart reads Quantity when it runs, so it sends the value current at that moment,
            // not necessarily this call's. The timer key is built from the product name, not the
            // product code.
            TimerUtils.InvokeSimple(TimeSpan.FromSeconds(1), AddToCart, "InsertProduct_" + this.Product.ProductName, TimerUtils.ExecuteMode.CancelFirsInQueue);
        }

        private void AddToCartStandard()
        {
            // The upsert carries an absolute quantity, so the increment is done here: cart 2
            // becomes 3.
            Quantity++;
            AddToCart();
        }

        private void AddToCart()
        {
            // The message holds the full quantity, not a change. GroupItemId is null until a cart
            // message has supplied ItemCart.
            _messagingCenter.Send<object, ProductInCart>(this, "UpsertInCart", new ProductInCart
            {
                Quantity = Quantity,
                ProductCode = this.Product.ProductCode,
                GroupItemId = ItemCart?.GroupItemId,
                ProductType = this.Product.ProductType
            });
        }

        void IDisposable.Dispose()
        {
            // This removes this instance's subscriptions so that cart messages no longer reach a
            // disposed component.
            _messagingCenter.Unsubscribe<StyleButton>(this);
        }

        [Inject]
        private IMessagingCenter _messagingCenter { get; set; }
    }
}

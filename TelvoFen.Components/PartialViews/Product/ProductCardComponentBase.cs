/*
 * Keeps a product card's data in step with messages from the messaging center. On init it
 * subscribes to a global resubscribe signal, to an unsubscribe signal keyed by its component id,
 * and to product messages. Each parameter set broadcasts "RequestSingleProduct" with the card's
 * code, and replies come back through SetProduct, which accepts only a product with a matching
 * code. Disposal removes all of this instance's subscriptions.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Models.SocialNetwork;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Shared;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using System.Diagnostics.CodeAnalysis;

namespace TelvoFen.Components.PartialViews.Product
{
    [SuppressMessage("Minor Code Smell", "S3515:\"Original\" should be a parameterless constructor", Justification = "<Pending>")]
    public class ProductCardComponentBase : ProductCardModel, IDisposable
    {
        public string ClassContent => ProductCardBackground + " " + AllCssClasses + " card-product";

        /// <summary>
        /// Maps the stretch option to a class: "Cover" gives "stretch-cover", "None" gives an empty
        /// string, and any unlisted value such as "Fill" is passed through unchanged.
        /// </summary>
        public string StreeClassName
        {
            get
            {
                var result = StretchImage switch
                {
                    "None" => string.Empty,
                    "Cover" => "stretch-cover",
                    "Contain" => "stretch-contain",
                    _ => StretchImage,
                };

                return result;
            }
        }

        protected bool IsPlaceholder => Product == null;

        [CascadingParameter] public IUser User { get; set; }

        /// <summary>
        /// The unsubscribe message name includes Component.Id, so one card can be detached without
        /// affecting the others.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            MessagingCenter.Subscribe<string>(this, "ReSubscribe", ReSubscribe);

            MessagingCenter.Subscribe<string>(this, Component.Id + "-UnSubscribe", UnSubscribe);

            Subscribe();
        }

        /// <summary>
        /// A null InitProduct gives !(false) = true, so Refresh still runs. InitProduct is applied
        /// only while Product is still null, so a product already received by message is not
        /// overwritten.
        /// </summary>
        protected override Task OnParametersSetAsync()
        {
            if (!(InitProduct?.IsPlaceholder ?? false))
            {
                Product ??= InitProduct;
                Refresh();
            }


            return base.OnParametersSetAsync();
        }

        private void ReSubscribe(object sende, string message)
        {
            Subscribe();
        }

        /// <summary>
        /// Registers for messages named by this card's ProductCode, for "SingleProduct" and for
        /// "Refresh". SetProduct filters by code, so shared message names are safe to receive.
        /// </summary>
        public void Subscribe()
        {

            MessagingCenter.Subscribe<ProductModel>(this, ProductCode, SetProduct, true);
            MessagingCenter.Subscribe<ProductModel>(this, "SingleProduct", SetProduct, true);
            MessagingCenter.Subscribe<object>(this, "Refresh", RefreshAll, true);
        }

        private void UnSubscribe(object sende, string message)
        {

            MessagingCenter.Unsubscribe<ProductModel>(this, ProductCode);
            MessagingCenter.Unsubscribe<ProductModel>(this, "SingleProduct");
            MessagingCenter.Unsubscribe<object>(this, "Refresh");
        }

        /// <summary>
        /// Runs on every parameter set, before OnParametersSetAsync, so a changed ProductCode
        /// immediately asks for its product.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            MessagingCenter.Send(this, "RequestSingleProduct", ProductCode);
        }

        /// <summary>
        /// The carousel refresh goes out for every incoming product, before the code check. If both
        /// codes are null the check passes, and Product becomes a placeholder only when
        /// ShowPlaceholders is set, otherwise null.
        /// </summary>
        private void SetProduct(object sender, ProductModel product)
        {
            if (!string.IsNullOrEmpty(ProductCode))
            {
                MessagingCenter.Send<object, string>(this, "RefreshCarousel_" + ProductCode, ProductCode);
            }

            if (product?.ProductCode != ProductCode)
                return;

            Product = product ?? (Configuration?.ShowPlaceholders ?? false ? ProductModel.GetPlaceholderWithImage() : null);
            Refresh();
        }

        /// <summary>
        /// A global refresh only sends a new product request; the card updates later when
        /// SetProduct gets the reply.
        /// </summary>
        private void RefreshAll(object sender, object e)
        {
            MessagingCenter.Send(this, "RequestSingleProduct", ProductCode);
        }

        /// <summary>
        /// Removes every subscription this instance holds, so a disposed card no longer receives
        /// messages.
        /// </summary>
        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<ProductCardComponentBase>(this);
        }

        /// <summary>
        /// True for the three styles that show an add-to-cart control, for example "OnlyStepper".
        /// </summary>
        protected bool ButtonIsAddCart()
        {
            return ButtonStyle == "AddToCart" || ButtonStyle == "OnlyStepper" || ButtonStyle == "StandardAddCartButton";
        }

    }
}

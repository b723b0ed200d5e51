/*
 * A grid of product tiles (ProductCard) for a short list of products, such as the account page's
 * featured products or a category's best sellers. The server time is read once for the tiles'
 * deal timers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Feed;

namespace SharedUI.Shared.Controls
{
    public class ProductList : ComponentBase
    {
        [Parameter]
        public List<TelvoFen.Shared.Models.ProductModel> ListProducts { get; set; }

        [Inject]
        private IBusinessFeed BusinessFeed { get; set; }

        private DateTime ServerTime { get; set; } = DateTime.Now;

        protected override async Task OnInitializedAsync()
        {
            ServerTime = await BusinessFeed.GetServerTime();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mc-row product-list");

            foreach (var product in ListProducts ?? new List<TelvoFen.Shared.Models.ProductModel>())
            {
                builder.OpenElement(2, "div");
                builder.SetKey(product.ProductCode);
                builder.AddAttribute(3, "class", "mc-col-6 mc-col-sm-4 mc-col-md-3");
                builder.OpenElement(4, "section");
                builder.AddAttribute(5, "class", "mc-card");
                builder.OpenComponent<ProductCard>(6);
                builder.AddComponentParameter(7, "Product", product);
                builder.AddComponentParameter(8, "ServerDate", ServerTime);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}

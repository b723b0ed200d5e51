/*
 * Shows the current product deals as a grid of product cards inside the main content layout. On
 * initialization it first awaits the server time, then starts the deals request without awaiting
 * it, so the page renders before any deals arrive. The callback stores the list and re-renders on
 * the component's dispatcher, and every card receives the same ServerTime as its ServerDate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Shared.Controls;

namespace SharedUI.Pages.Product
{
    [Route("/Product/Deals")]
    public class Deals : ComponentBase
    {
        #region Injects

        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }
        
        [Inject]
        private IWishList WishList { get; set; }
        
        [Inject]
        private IBusinessFeed BusinessFeed { get; set; }

        [Inject]
        private ICatalogFeed CatalogFeed { get; set; }

        #endregion

        #region Variables

        private List<ProductModel> ProductDeals { get; set; }
        /// <summary>
        /// Fetched once per page instance, before deals are requested, and passed unchanged to
        /// every card.
        /// </summary>
        private DateTime ServerTime { get; set; }

        #endregion
        
        #region Lifecycle

        protected override async Task OnInitializedAsync()
        {
            // Awaited before the deals request starts, so ServerTime is already set when any card
            // is rendered.
            ServerTime = await BusinessFeed.GetServerTime();

            GetProductDeals();

            await base.OnInitializedAsync();
        }

        #endregion

        #region Methods

        private void GetProductDeals()
        {
            CatalogFeed.GetProductDeals().RunAsync(products =>
            {
                InvokeAsync(() =>
                {
                    // The assignment and the re-render both run inside InvokeAsync, so the list is
                    // replaced on the component's dispatcher and not on whatever thread the
                    // callback uses.
                    ProductDeals = products;

                    StateHasChanged();
                });
            });
        }

        #endregion

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SharedUI.Shared.Controls.MainContent>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenElement(2, "div");
                __builder2.AddAttribute(3, "class", "mc-col-12");
                // A null list (not loaded yet) and an empty list both fail this test and leave
                // only the empty column.
                if (ProductDeals?.Count > 0)
                {
                    __builder2.OpenElement(4, "div");
                    __builder2.AddAttribute(5, "class", "mc-row");
                    foreach (ProductModel p in ProductDeals)
                    {
                        __builder2.OpenElement(6, "div");
                        __builder2.AddAttribute(7, "class", "mc-col-12 mc-col-sm-4 mc-col-md-3");
                        __builder2.OpenElement(8, "section");
                        __builder2.AddAttribute(9, "class", "mc-card");
                        __builder2.OpenComponent<SharedUI.Shared.Controls.ProductCard>(10);
                        __builder2.AddComponentParameter(11, "Product", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TelvoFen.Shared.Models.ProductModel>(p));
                        __builder2.AddComponentParameter(12, "ServerDate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.DateTime>(ServerTime));
                        __builder2.CloseComponent();
                        __builder2.CloseElement();
                        __builder2.CloseElement();

                    }
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
            }
            ));
            __builder.CloseComponent();
        }
    }
}

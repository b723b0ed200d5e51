/*
 * Shows the signed-in user's orders at /Orders, with the render tree built by hand: a localized
 * title header, then an InfiniteScrolling grid inside MainContent. The grid's ItemsProvider is
 * GetUserOrders. On its first call it loads every order through the feed in one request and caches
 * the list in Orders. Every call then returns a slice of 20 starting at the requested index. Each
 * item renders its detail lines from the order and the feed, and a click navigates to that order's
 * detail route.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using SharedUI.Shared.Controls;
using SharedUI.Utils;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Feed;

namespace SharedUI.Pages.Orders
{
    [Authorize]
    [Route("/Orders")]
    public class OrderPage: ComponentBase
    {

        [Inject]
        private ILocalizationService _localizationService { get; set; }
        [Inject]
        private IBusinessSettings _businessSettings { get; set; }
        [Inject]
        private IOrderFeed _ordersFeed { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }

           
        /// <summary>
        /// Null means the orders are not loaded yet, and GetUserOrders uses that as its signal to
        /// fetch. After a load it is at least an empty list, so later pages reuse the cache instead
        /// of calling the feed again.
        /// </summary>
        private List<OrderModel>? Orders { get; set; }
        /// <summary>
        /// Size of each slice served to InfiniteScrolling: a request with StartIndex 40 gets orders
        /// 40 to 59, or fewer at the end of the list.
        /// </summary>
        public const int OrderPageSize = 20;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TitleHeader>(0);
            builder.AddComponentParameter(1, "Title", _localizationService.GetString("MyOrders", null));
            builder.CloseComponent();

            builder.OpenComponent<MainContent>(2);
            // The cast turns the BuildOrderGrid method group into the RenderFragment that
            // MainContent renders as its ChildContent.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildOrderGrid);
            builder.CloseComponent();
        }

        private void BuildOrderGrid(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "grid-orders");
            builder.OpenComponent<InfiniteScrolling<OrderModel>>(2);
            builder.AddComponentParameter(3, "ItemsProvider", new ItemsProviderRequestDelegate<OrderModel>(GetUserOrders));
            builder.AddComponentParameter(4, "ItemTemplate", (RenderFragment<OrderModel>)BuildOrderItem);
            builder.AddComponentParameter(5, "LoadingTemplate", (RenderFragment)BuildLoading);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Sequence numbers here are fixed constants, not counters, so the diff matches the same
        /// elements each time an order is re-rendered.
        /// </summary>
        private RenderFragment BuildOrderItem(OrderModel order) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "order-item-wrap");
            // The whole wrapper is clickable. Creating the callback with this as receiver ties the
            // handler to this component.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowDetail(order)));

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header-order d-flex flex-column");
            builder.OpenElement(5, "label");
            builder.AddAttribute(6, "class", "order-id");
            builder.AddContent(7, _localizationService.GetString("OrderNo", null));
            builder.AddContent(8, ": ");
            builder.AddContent(9, order.OrderId);
            builder.CloseElement();
            builder.OpenElement(10, "label");
            builder.AddAttribute(11, "class", "order-date");
            // Uses the pickup order's CreationDate when a pickup order exists, otherwise the
            // order's Created. With hh and tt, 14:05 prints as "02:05 PM" in an English culture.
            var orderDate = order.PickupOrder?.CreationDate ?? order.Created;
            builder.AddContent(12, orderDate.ToString("dd/MM/yyyy hh:mm tt"));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "wrap-detail");

            // Each detail line takes a distinct outer sequence number, and AddDetailLine wraps it
            // in a region so its inner numbers 0 to 9 don't collide with this fragment's.
            AddDetailLine(builder, 15, _localizationService.GetString("Status", null), order.GetOrderStatusDescription());

            if (order.PickupOrder != null)
            {
                AddDetailLine(builder, 16, _localizationService.GetString("PaymentMethod", null), _ordersFeed.GetPaymentMethod(order));
            }

            AddDetailLine(builder, 17, _localizationService.GetString("DeliveryType", null), _ordersFeed.GetDeliveryTypeName(order.OrderType));

            // The pickup date line appears only for the "OrderPicking" type. A missing PickupOrder
            // passes null through to the feed.
            if (order.OrderType == "OrderPicking")
            {
                AddDetailLine(builder, 18, _localizationService.GetString("PickupDateAndTime", null), _ordersFeed.GetPickupDateTime(order.PickupOrder?.PickupDateTime));
            }

            // A null property list is treated as empty. Every iteration reuses sequence 19, which
            // is acceptable because each line is a separate region.
            foreach (var property in order.AdditionalProperties ?? new List<AdditionalPropertiesOrderModel>())
            {
                // Properties whose value is null, empty or only whitespace produce no line.
                if (!string.IsNullOrEmpty(property.Value?.Trim()))
                {
                    AddDetailLine(builder, 19, _ordersFeed.GetPropertyName(property.Name, property.PropertyUserName), property.Value);
                }
            }

            // The total line is left out entirely when the business has the PWAHidePrice feature.
            if (!_businessSettings.HasFeature("PWAHidePrice"))
            {
                builder.OpenElement(20, "label");
                builder.AddAttribute(21, "class", "order-detail-line");
                builder.OpenElement(22, "span");
                builder.AddAttribute(23, "class", "order-detail-title");
                builder.AddContent(24, _localizationService.GetString("TotalAmount", null));
                builder.AddContent(25, ":");
                builder.CloseElement();
                builder.AddMarkupContent(26, " ");
                // The symbol is prepended with no space. "#,##0.##" groups thousands and keeps up
                // to two decimals, so 1234.5 gives "1,234.5" and 1234 gives "1,234", with
                // separators following the current culture.
                builder.AddContent(27, _businessSettings?.CurrencySymbol + order.Total.ToString("#,##0.##"));
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        };

        /// <summary>
        /// Static so it can be reused for any line. OpenRegion gives the inner sequence numbers
        /// their own scope, so each call needs only one unique outer number.
        /// </summary>
        private static void AddDetailLine(RenderTreeBuilder builder, int sequence, object? title, object? value)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "order-detail-line");
            builder.OpenElement(2, "span");
            builder.AddAttribute(3, "class", "order-detail-title");
            builder.AddContent(4, title);
            builder.AddContent(5, ":");
            builder.CloseElement();
            builder.AddMarkupContent(6, " ");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "order-status-name");
            builder.AddContent(9, value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void BuildLoading(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Spinner icon markup shown by InfiniteScrolling while a batch is loading.
            builder.AddMarkupContent(1, "<i class=\"fas fa-spinner fa-spin\"></i>\r\n                    ");
            builder.AddContent(2, _localizationService.GetString("PleaseWait", null));
            builder.AddMarkupContent(3, " ...\r\n                ");
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        private async Task GetAllOrders()
        {
            // A single call returns all of the user's orders. Paging happens only in memory
            // afterwards.
            var orders = await _ordersFeed.GetUserOrder();
            Orders = orders ?? new List<OrderModel>();
        }

        /// <summary>
        /// The request's StartIndex picks the slice. An index past the end makes Skip return an
        /// empty list.
        /// </summary>
        private async Task<List<OrderModel>?> GetUserOrders(InfiniteScrollingItemsProviderRequest request)
        {
            if(Orders == null)
            {
                await GetAllOrders();
            }

            return Orders?.Skip(request.StartIndex).Take(OrderPageSize).ToList() ?? new List<OrderModel>();
        }

        private void ShowDetail(OrderModel order)
        {
            // forceLoad false keeps navigation inside the app, and replace false adds a history
            // entry so Back returns to the list.
            _navigationManager.NavigateTo($"/Orders/{order.OrderId}", false, false);
        }
        

    }
}

/*
 * Shows the shopping cart page. It asks the injected Cart for the order header, and its handlers
 * for Cart's header and detail events store the order, request the detail lines and re-render. A
 * quantity change is applied to the line at once and sent to Cart only when a per-line timer
 * fires; if Cart rejects it, the line rolls back to its last confirmed quantity. While any line
 * has PendingUpdate set, incoming header and detail events are dropped so they cannot overwrite
 * unsaved quantities. A fresh header is requested once the last pending line settles. Coupons are
 * entered in a modal and applied or removed through Cart, and the markup is built by hand in
 * BuildRenderTree.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;
using TelvoFen.Components.Services;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Services;

namespace SharedUI.Pages.Cart
{
    [Route("/Cart")]
    public class ShoppingCart : ComponentBase, IDisposable
    {
        #region ParameterProperties
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        [CascadingParameter]
        private IComponentConfiguration ComponentConfiguration { get; set; }

        [Inject]
        private NavigationManager _navigationManager{ get; set; }
        [Inject]
        private IMonitorStatusNetwork _monitorStatusNetwork{ get; set; }
        
        #endregion

        #region Properties
        [Inject]
        private IStartup _startup { get; set; }
        [Inject]
        private ILocalizationService _localizationService { get; set; }
        public List<OrdersDetailModel> OrderDetail { get; set; }
        public OrderModel Order { get; set; }
        public string CouponCode { get; set; }
        /// <summary>
        /// Amount added or removed per click. OnInitialized sets it from the business settings,
        /// with a fallback of 1.
        /// </summary>
        public decimal Step { get; set; }
        /// <summary>
        /// Set only by the header handler, so before the first header arrives both IsEmpty is false
        /// and Order is null, and the page row renders nothing.
        /// </summary>
        public bool IsEmpty { get; set; } = false;
        /// <summary>
        /// Holds one undo action per line, capturing the quantity the line had before the first
        /// unsaved click. TryAdd keeps the earliest entry, so clicks 2→3→4 still roll back to 2.
        /// The timer removes the entry just before saving, so the next click captures a fresh
        /// confirmed value.
        /// </summary>
        private readonly Dictionary<OrdersDetailModel, Action> _rollbacks = new();
        /// <summary>
        /// Holds the latest update callback per line. The timer's Elapsed handler is attached once
        /// and reads this dictionary when it fires, so only the most recent click's callback runs.
        /// </summary>
        private readonly Dictionary<OrdersDetailModel, Func<Task<bool>>> _updateCallbacks = new();


        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }
        [Inject]
        private ICart Cart { get; set; }

        #endregion

        #region Modals
        /// <summary>
        /// Filled by the component reference capture at the end of BuildRenderTree, so it is null
        /// until the first render; callers use ?. for that reason.
        /// </summary>
        public SharedUI.Shared.Controls.Modal ModalCoupon { get; set; }
        #endregion
        #region Events
        protected override void OnInitialized()
        {
            base.OnInitialized();

            // When the cart feature is off, the page replaces the current history entry with the
            // home page. It returns before subscribing to any event, and the unsubscriptions in
            // Dispose are harmless because removing a handler that was never added does nothing.
            if (BusinessSettings.HasFeature("PWADisableCart"))
            {
                _navigationManager.NavigateTo("/", false, true);
                return;
            }

            // A missing or zero StepProductQuantity gives a Step of 1. Any other value is used as
            // is, so 0.5 lets quantities move by halves.
            Step = (BusinessSettings?.CustomFields?.StepProductQuantity ?? 0) == 0 ? 1 : BusinessSettings.CustomFields.StepProductQuantity ?? 1;
            Cart.OrderDetailReady += Cart_OrderDetailReady;
            Cart.OrderHeaderReady += Cart_OrderHeaderReady;
            // When the startup service reports its secondary resources are ready, the order is
            // requested again.
            _startup.OnReadySecondaryResourcesRequired += ReadySecondaryResourcesRequired;

            GetOrder();
        }

        private void ReadySecondaryResourcesRequired(object sender, EventArgs e)
        {
            GetOrder();
        }

        private void GetOrder() => Cart.GetOrderHeader();

        public void Dispose()
        {
            Cart.OrderDetailReady -= Cart_OrderDetailReady;
            Cart.OrderHeaderReady -= Cart_OrderHeaderReady;
            _startup.OnReadySecondaryResourcesRequired -= ReadySecondaryResourcesRequired;
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Ignores the new list while any current line is awaiting its timed update, so optimistic
        /// quantities shown on screen are not replaced by older server values. InvokeAsync moves
        /// the assignment and re-render onto the component's dispatcher, since the event may be
        /// raised outside it.
        /// </summary>
        public void Cart_OrderDetailReady(object sender, List<OrdersDetailModel> orderDetail)
        {
            if (OrderDetail?.Any(d => d.PendingUpdate) != true)
            {
                InvokeAsync(() =>
                {
                    OrderDetail = orderDetail;
                    StateHasChanged();
                });
            }
        }

        /// <summary>
        /// Chains the loading: the stored header drives IsEmpty and the totals, and the handler
        /// then asks Cart for the detail lines. Like the detail handler, it does nothing while a
        /// line is pending. For example, a header with ItemCount 0 shows the empty-cart section.
        /// </summary>
        public void Cart_OrderHeaderReady(object sender, OrderModel order)
        {
            if (OrderDetail?.Any(d => d.PendingUpdate) != true)
            {
                InvokeAsync(() =>
                {
                    Order = order;
                    IsEmpty = Order == null || (Order?.ItemCount ?? 0) == 0;
                    StateHasChanged();
                });
                Cart.GetOrderDetail();
            }
        }

        /// <summary>
        /// Stops the line's timer first so a queued quantity update is not sent for a line being
        /// deleted. PendingUpdate blocks refreshes during the call. The line leaves the local list
        /// only if Cart reports success.
        /// </summary>
        private async void DeleteProduct(OrdersDetailModel detail)
        {
            detail.UpdateTimer?.Stop();

            detail.PendingUpdate = true;

            if (await Cart.DeleteProduct(detail))
            {
                OrderDetail.Remove(detail);
                StateHasChanged();
            }

            detail.PendingUpdate = false;

            // HasPendingUpdate returns true when no line is pending, so the header is refreshed
            // only after the last outstanding operation finishes.
            if (HasPendingUpdate())
            {
                Cart.GetOrderHeader();
            }

        }

        /// <summary>
        /// Only lowers the quantity while it is above Step, so it never reaches zero through this
        /// path. With Step 1, a quantity of 3 becomes 2, while a quantity of 1 is left alone;
        /// removal goes through DeleteProduct.
        /// </summary>
        private void DecreaseQuantity(OrdersDetailModel detail)
        {
            if (detail.Quantity > Step)
            {
                var confirmed = detail.Quantity;
                _rollbacks.TryAdd(detail, () => detail.Quantity = confirmed);
                // Reads back whichever rollback is stored, which may be one from an earlier
                // unsaved click rather than the one just built.
                var rollback = _rollbacks[detail];
                detail.Quantity -= Step;

                SetUpdateTimer(detail, async () =>
                {
                    var result = await Cart.UpdateQuantity(detail);

                    if (!result)
                    {
                        rollback();
                    }

                    return result;
                });
            }
        }

        /// <summary>
        /// Raises the quantity by Step only while it is below the line's QtyGeneralProduct value.
        /// The save and the rollback work the same way as in DecreaseQuantity.
        /// </summary>
        private void IncreaseQuantity(OrdersDetailModel detail)
        {
            if (detail.Quantity < detail.QtyGeneralProduct)
            {
                var confirmed = detail.Quantity;
                _rollbacks.TryAdd(detail, () => detail.Quantity = confirmed);
                var rollback = _rollbacks[detail];
                detail.Quantity += Step;

                SetUpdateTimer(detail, async () =>
                {
                    var result = await Cart.UpdateQuantity(detail);

                    if (!result)
                    {
                        rollback();
                    }

                    return result;
                });
            }
        }
        #endregion

        #region Metodos
        /// <summary>
        /// Debounces saving per line. Each call marks the line pending, records the newest callback
        /// and restarts the timer with Stop then Start, so rapid clicks produce one save after the
        /// last click.
        /// </summary>
        private void SetUpdateTimer(OrdersDetailModel detail, Func<Task<bool>> callBack)
        {
            detail.PendingUpdate = true;
            _updateCallbacks[detail] = callBack;

            // The timer and its Elapsed handler are created only once per line. Attaching a
            // handler on every call would run the save several times per tick.
            if (detail.UpdateTimer == null)
            {
                detail.SetTimer();

                detail.UpdateTimer.Elapsed += async (s, e) =>
                {
                    // The rollback entry is dropped before the save, so a click made during the
                    // save starts a new rollback from the current quantity.
                    _rollbacks.Remove(detail);
                    await _updateCallbacks[detail]();
                    detail.PendingUpdate = false;

                    if (HasPendingUpdate())
                    {
                        Cart.GetOrderHeader();
                    }
                };
            }

            detail.UpdateTimer.Stop();
            detail.UpdateTimer.Start();
        }

        /// <summary>
        /// Returns true when OrderDetail is null or no line has PendingUpdate set, meaning nothing
        /// is waiting to be saved.
        /// </summary>
        public bool HasPendingUpdate()
        {
            return OrderDetail?.Any(d => d.PendingUpdate) != true;
        }

        /// <summary>
        /// Lets either Enter key in the coupon input submit the code without pressing the Apply
        /// button.
        /// </summary>
        public void EnterCoupon(KeyboardEventArgs e)
        {
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
            {
                ApplyCouponCode();
            }
        }

        /// <summary>
        /// On failure it shows an error dialog whose only button is the cancel one, labelled
        /// Accept. On success it closes the modal, clears the input and reloads the header so the
        /// discount and coupon id appear.
        /// </summary>
        public async void ApplyCouponCode()
        {
            if (!await Cart.ApplyCouponCode(CouponCode))
            {
                DialogService.ShowConfirmation(
                                _localizationService.GetString("Error"),
                                _localizationService.GetString("InvalidCouponMessage"),
                                btnCancel: _localizationService.GetString("Accept"),
                                forceCancel: true
                            );
            }
            else
            {
                ModalCoupon?.Close();
                CouponCode = string.Empty;
                Cart.GetOrderHeader();
            }
        }


        /// <summary>
        /// On success only the header is reloaded, which clears Order.CouponId and switches the
        /// coupon button back to entering a code.
        /// </summary>
        public async void DeleteCoupon()
        {
            if (!await Cart.DeleteCoupon())
            {
                DialogService.ShowConfirmation(
                    _localizationService.GetString("Error"),
                    _localizationService.GetString("ErrorDeletingCouponMessage"),
                    btnCancel: _localizationService.GetString("Accept"),
                    forceCancel: true
                );
            }
            else
            {
                Cart.GetOrderHeader();
            }
        }


        public void OpenModalCoupon() => ModalCoupon?.Show();

        #endregion

        #region Layout
        /// <summary>
        /// Builds the markup by hand. Each sequence number identifies its call site to Blazor's
        /// diffing, so numbers must stay fixed literals rather than being computed. The coupon
        /// modal is rendered outside MainContent on every render, whichever branch the page shows.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SharedUI.Shared.Controls.TitleHeader>(0);
            builder.AddAttribute(1, "Title", _localizationService.GetString("Cart"));
            builder.CloseComponent();

            builder.OpenComponent<SharedUI.Shared.Controls.MainContent>(3);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(5, "div");
                content.AddAttribute(6, "class", "container-lg padding-0");
                content.OpenElement(7, "div");
                content.AddAttribute(8, "class", "mc-row");

                // IsEmpty takes priority over Order, so an order with zero items shows the
                // empty-cart message with a link home.
                if (IsEmpty)
                {
                    content.OpenElement(9, "section");
                    content.AddAttribute(10, "class", "mc-card mc-col-12 cart-empty mc-col-gap");

                    content.OpenElement(11, "div");
                    content.AddAttribute(12, "class", "h-100px");
                    content.OpenComponent<TelvoFen.Components.Shared.Controls.LazyLoadImage>(13);
                    content.AddAttribute(14, "Src", "_content/SharedUI/images/cart-icon.svg");
                    content.AddAttribute(15, "Class", "object-fit-contain h-100 w-100");
                    content.CloseComponent();
                    content.CloseElement();

                    content.OpenElement(17, "label");
                    content.AddAttribute(18, "class", "empty-cart-title");
                    content.AddContent(19, _localizationService.GetString("YourCartIsEmpty"));
                    content.CloseElement();

                    content.OpenComponent<NavLink>(21);
                    content.AddAttribute(22, "class", "mc-btn mc-btn-primary btn-continue-shopping");
                    content.AddAttribute(23, "href", "/");
                    content.AddAttribute(24, "Match", NavLinkMatch.All);
                    content.AddAttribute(25, "ChildContent", (RenderFragment)(link =>
                    {
                        link.AddContent(26, _localizationService.GetString("ContinueShopping"));
                    }));
                    content.CloseComponent();

                    content.CloseElement();
                }
                else if (Order != null)
                {
                    content.OpenElement(27, "section");
                    content.AddAttribute(28, "class", "mc-col-12 mc-col-md-8 cart-order-detail-wrap  mc-col-gap");
                    content.OpenElement(29, "div");
                    content.AddAttribute(30, "class", "mc-card mc-card-transparent mc-card-padding p-3");
                    content.OpenComponent<ItemsInCart>(31);
                    content.AddAttribute(32, "EditNotes", true);
                    content.AddAttribute(33, "ProductsInOrder", OrderDetail);
                    content.CloseComponent();
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(34, "section");
                    content.AddAttribute(35, "class", "mc-col-12 mc-col-md-4  mc-col-gap sticky-desktop ");
                    content.OpenComponent<SharedUI.Shared.Controls.WarningBranchOfficeHour>(36);
                    // The branch-hours warning receives the local time of each render.
                    content.AddAttribute(37, "DateTime", DateTime.Now);
                    content.CloseComponent();

                    content.OpenElement(39, "div");
                    content.AddAttribute(40, "class", "cart-detail mc-card  mc-card-no-expand p-3 sticky-sync-header");
                    content.AddMarkupContent(41, "<dl class=\"gray-color-lite text-center font-size\"><strong>Resumen de la orden</strong></dl>");

                    content.OpenElement(42, "dl");
                    content.AddAttribute(43, "class", "cart-amount-wrap gray-color-lite mb-0");
                    content.AddMarkupContent(44, "<dd>Subtotal </dd>");
                    content.OpenElement(45, "dd");
                    content.AddAttribute(46, "class", "text-right gray-color-strong");
                    // Amounts use the "#,##0.00" pattern, so 1234.5 becomes 1,234.50 (the
                    // separators follow the current culture), prefixed by the business currency
                    // symbol.
                    content.AddContent(47, BusinessSettings.CurrencySymbol + Order.SubTotal.ToString("#,##0.00"));
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(49, "dl");
                    content.AddAttribute(50, "class", "cart-amount-wrap gray-color-lite mb-0");
                    content.AddMarkupContent(51, "<dd>Descuento </dd>");
                    content.OpenElement(52, "dd");
                    content.AddAttribute(53, "class", "text-right gray-color-strong");
                    content.AddContent(54, BusinessSettings.CurrencySymbol + Order.DiscountAmount.ToString("#,##0.00"));
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(56, "dl");
                    content.AddAttribute(57, "class", "cart-amount-wrap gray-color-lite mb-0");
                    content.AddMarkupContent(58, "<dd>Impuesto </dd>");
                    content.OpenElement(59, "dd");
                    content.AddAttribute(60, "class", "text-right gray-color-strong");
                    content.AddContent(61, BusinessSettings.CurrencySymbol + Order.TaxAmount.ToString("#,##0.00"));
                    content.CloseElement();
                    content.CloseElement();

                    content.OpenElement(63, "dl");
                    content.AddAttribute(64, "class", "cart-amount-wrap gray-color-lite mb-0");
                    content.AddMarkupContent(65, "<dt>Total </dt>");
                    content.OpenElement(66, "dd");
                    content.AddAttribute(67, "class", "text-right gray-color-strong");
                    content.OpenElement(68, "strong");
                    content.AddContent(69, BusinessSettings.CurrencySymbol + Order.Total.ToString("#,##0.00"));
                    content.CloseElement();
                    content.CloseElement();
                    content.CloseElement();

                    // The coupon modal and DeleteCoupon were never reachable: open the one, or remove the applied coupon with the other.
                    content.OpenElement(104, "button");
                    content.AddAttribute(105, "class", "mc-btn mc-btn-primary mc-btn-outline w-100 mt-2 cart-btn-coupon");
                    // The button's action and label follow Order.CouponId. With no coupon it opens
                    // the modal; with one it calls DeleteCoupon and shows the coupon id next to
                    // the delete text.
                    content.AddAttribute(106, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, string.IsNullOrEmpty(Order.CouponId) ? OpenModalCoupon : DeleteCoupon));
                    content.AddContent(107, string.IsNullOrEmpty(Order.CouponId) ? _localizationService.GetString("EnterCouponCode") : _localizationService.GetString("DeleteCoupon") + " " + Order.CouponId);
                    content.CloseElement();

                    // Checkout and continue-shopping buttons appear only while the network monitor
                    // reports online and the checkout feature is not disabled.
                    if (_monitorStatusNetwork.Online && !BusinessSettings.HasFeature("PWADisableCheckout"))
                    {
                        content.OpenElement(70, "div");
                        content.AddAttribute(71, "class", "d-flex flex-column gap-2 mt-2");

                        content.OpenElement(72, "a");
                        content.AddAttribute(73, "class", "mc-btn mc-btn-primary cart-btn-checkout m-0");
                        content.AddAttribute(74, "href", "/Checkout");
                        content.AddContent(75, _localizationService.GetString("ProceedToCheckout"));
                        content.CloseElement();

                        content.OpenComponent<NavLink>(77);
                        content.AddAttribute(78, "class", "mc-btn mc-btn-primary mc-btn-outline btn-continue-shopping m-0 w-100");
                        content.AddAttribute(79, "href", "/");
                        content.AddAttribute(80, "Match", NavLinkMatch.All);
                        content.AddAttribute(81, "ChildContent", (RenderFragment)(link =>
                        {
                            link.AddContent(82, _localizationService.GetString("ContinueShopping"));
                        }));
                        content.CloseComponent();

                        content.CloseElement();
                    }

                    content.CloseElement();
                    content.CloseElement();
                }

                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SharedUI.Shared.Controls.Modal>(84);
            builder.AddAttribute(85, "ModalSize", SharedUI.Shared.Controls.Modal.ModalSizes.Small);
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(modal =>
            {
                modal.OpenElement(87, "div");
                modal.AddAttribute(88, "class", "d-flex flex-column gap-2 p-4 text-center");

                modal.OpenElement(89, "label");
                modal.AddAttribute(90, "class", "fw-bold");
                modal.AddContent(91, _localizationService.GetString("EnterCouponCode"));
                modal.CloseElement();

                // The value attribute, the onchange binder and SetUpdatesAttributeName together
                // form the expansion of a two-way bind, keeping CouponCode in step with the input.
                // The keypress handler submits on Enter.
                modal.OpenElement(93, "input");
                modal.AddAttribute(94, "class", "form-control");
                modal.AddAttribute(95, "onkeypress", EventCallback.Factory.Create<KeyboardEventArgs>(this, EnterCoupon));
                modal.AddAttribute(96, "value", BindConverter.FormatValue(CouponCode));
                modal.AddAttribute(97, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => CouponCode = value, CouponCode));
                modal.SetUpdatesAttributeName("value");
                modal.CloseElement();

                modal.OpenElement(99, "button");
                modal.AddAttribute(100, "class", "mc-btn mc-btn-primary");
                modal.AddAttribute(101, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyCouponCode));
                modal.AddContent(102, _localizationService.GetString("Apply"));
                modal.CloseElement();

                modal.CloseElement();
            }));
            // Stores the rendered Modal instance so OpenModalCoupon and ApplyCouponCode can call
            // Show and Close on it.
            builder.AddComponentReferenceCapture(103, value => ModalCoupon = (SharedUI.Shared.Controls.Modal)value);
            builder.CloseComponent();
        }
        #endregion
    }
}

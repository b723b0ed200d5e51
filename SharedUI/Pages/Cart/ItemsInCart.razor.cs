/*
 * Renders the cart's line items and turns quantity clicks into debounced, rollback-capable
 * updates. Each click changes the detail's quantity at once, stores a rollback to the last
 * confirmed value, and stores the latest update callback. It then restarts a per-detail timer, so
 * a burst of clicks sends one update when the timer fires. If the update is refused, the rollback
 * restores the quantity. The order header is refreshed only after the last detail with a pending
 * update or delete has finished. The cart's `OrderDetailReady` event replaces the whole list, and
 * the subscription is removed in `Dispose`.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Pages.Cart;

public class ItemsInCart: ComponentBase, IDisposable
{
    [Parameter] public List<OrdersDetailModel> ProductsInOrder { get; set; }
    public decimal Step { get; set; }
    [Inject] IBusinessSettings _businessSettings { get; set; }
    [Inject] ICart Cart { get; set; }
    [Parameter] public bool EditNotes { get; set; }
    /// <summary>
    /// Holds one rollback per detail for the current burst of clicks. It is removed when that
    /// detail's timer fires, so the next burst captures a new confirmed quantity.
    /// </summary>
    private readonly ConcurrentDictionary<OrdersDetailModel, Action> _rollbacks = new();
    /// <summary>
    /// Holds only the most recent update callback per detail. Each click overwrites it, so an
    /// elapsed timer runs one callback, not one per click.
    /// </summary>
    private readonly ConcurrentDictionary<OrdersDetailModel, Func<Task<bool>>> _updateCallbacks = new();

    protected override void OnInitialized()
    {
        // A missing or zero step setting falls back to 1; a setting of 0.5 makes every click
        // change the quantity by 0.5.
        Step = (_businessSettings?.CustomFields?.StepProductQuantity ?? 0) != 0 
            ? _businessSettings.CustomFields.StepProductQuantity.GetValueOrDefault() 
            : 1;

        Cart.OrderDetailReady += Cart_GetProducts;
        base.OnInitialized();
    }
    /// <summary>
    /// The event may be raised off the renderer's context, so the list swap and re-render are
    /// marshalled through `InvokeAsync`.
    /// </summary>
    public void Cart_GetProducts(object sender, List<OrdersDetailModel> products) 
    {
        InvokeAsync(() =>
        {
            ProductsInOrder = products;
            StateHasChanged();
        });
    }
    void DecreaseQuantity(OrdersDetailModel detail)
    {
        // The quantity never drops below one step: with Step 1, a quantity of 1 is left unchanged.
        // A null quantity fails the comparison and nothing happens.
        if (detail.Quantity > Step)
        {
            var confirmed = detail.Quantity;
            // `TryAdd` keeps the first value of a burst. Starting at 5 with Step 1, three clicks
            // leave 2 on screen, and a refused update restores 5, not 3.
            _rollbacks.TryAdd(detail, () => detail.Quantity = confirmed);
            var rollback = _rollbacks[detail];
            detail.Quantity -= Step;
            SetUpdateTimer(detail, async () =>
            {
                var canUpdate = await Cart.UpdateQuantity(detail);
                if (!canUpdate)
                    rollback();
                return canUpdate;
            });
        }
    }
    void IncreaseQuantity(OrdersDetailModel detail)
    {
        // The product's available quantity is the upper bound checked before adding a step.
        if (detail.Quantity < (decimal)detail.QtyGeneralProduct)
        {
            var confirmed = detail.Quantity;
            _rollbacks.TryAdd(detail, () => detail.Quantity = confirmed);
            var rollback = _rollbacks[detail];
            detail.Quantity += Step;
            SetUpdateTimer(detail, async () =>
            {
                var canUpdate = await Cart.UpdateQuantity(detail);
                if (!canUpdate)
                    rollback();

                return canUpdate;
            });
        }
    }

    void ValueCommentChanged(string notes, OrdersDetailModel detail)
    {
        detail.Comment = notes;
        Cart.UpdateQuantity(detail).RunAsync();
    }
    void SetUpdateTimer(OrdersDetailModel detail, Func<Task<bool>> callBack)
    {
        // Setting `PendingUpdate` before the timer fires holds back header refreshes triggered by
        // other details.
        detail.PendingUpdate = true;
        _updateCallbacks[detail] = callBack;
        // The `Elapsed` handler is attached only when the timer is first created; later calls only
        // swap the stored callback.
        if (detail.UpdateTimer == null)
        {
            detail.SetTimer();
            detail.UpdateTimer.Elapsed += async (s, e) =>
            {
                // The rollback is dropped before awaiting, so clicks made during the update start
                // a new burst with the current quantity as confirmed.
                _rollbacks.TryRemove(detail, out _);
                if (_updateCallbacks.TryGetValue(detail, out var latestCallBack))
                    await latestCallBack();
                detail.PendingUpdate = false;
                // `HasPendingUpdate` is true only when no detail is still pending, so the header
                // is fetched once, by whichever update finishes last.
                if (HasPendingUpdate())
                {
                    Cart.GetOrderHeader();
                }
            };
        }

        // Stop then Start restarts the interval, so each click pushes the send back and only the
        // quiet period after the last click triggers it.
        detail.UpdateTimer.Stop();
        detail.UpdateTimer.Start();
    }
    async void DeleteProduct(OrdersDetailModel detail)
    {
        // Stopping the timer keeps a queued quantity callback from running for a line that is
        // being deleted.
        detail.UpdateTimer?.Stop();
        detail.PendingUpdate = true;
        if (await Cart.DeleteProduct(detail))
        {
            // The line leaves the local list only when the cart confirms the delete; on failure it
            // stays rendered.
            ProductsInOrder.Remove(detail);
            await UpdateDetailList();
        }
        detail.PendingUpdate = false;
        if (HasPendingUpdate())
        {
            Cart.GetOrderHeader();
        }
    }
    /// <summary>
    /// Returns true when the list is null or no detail has `PendingUpdate` set; callers use true as
    /// the signal to refresh the header.
    /// </summary>
    public bool HasPendingUpdate() => !(ProductsInOrder?.Any(d => d.PendingUpdate) ?? false);
    private async Task UpdateDetailList() 
    {
        // The list is reassigned to itself and a re-render is then requested through
        // `InvokeAsync`.
        var aux = ProductsInOrder;
        ProductsInOrder = aux;
        await InvokeAsync(() => StateHasChanged());
    }
    public void Dispose()
    {
        // Unsubscribing stops the cart's event from reaching this component after it is removed.
        Cart.OrderDetailReady -= Cart_GetProducts;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cart-items-container");
        // A null list renders an empty container rather than throwing.
        foreach (var product in ProductsInOrder ?? new List<OrdersDetailModel>())
        {
            var productLink = "/product/detail/" + product.IdReference + "/" + product.Description?.FriendlyQueryString();
            var hidePrice = _businessSettings.HasFeature("PWAHidePrice");
            var hasDiscount = product.UnitDiscountAmount != 0;
            var finalPrice = product.UnitPriceAmount - product.UnitDiscountAmount;

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "minicart-item mc-card p-0");
            // Keying by `GroupItemID` makes the diff match elements to items, not positions, so a
            // deleted line does not shift state into its neighbours.
            builder.SetKey(product.GroupItemID);

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "product-image");
            builder.OpenElement(6, "a");
            builder.AddAttribute(7, "href", productLink);
            builder.OpenComponent<LazyLoadImage>(8);
            builder.AddComponentParameter(9, "Src", product.ImageUrl?.GetUrlImage());
            builder.AddComponentParameter(10, "Alt", product.Description);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(11, "\r\n            ");

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "product-info d-flex flex-column p-3");
            builder.OpenElement(14, "p");
            builder.AddAttribute(15, "class", "mc-force-line cute-2");
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "href", productLink);
            builder.AddAttribute(18, "class", "product-name");
            builder.OpenElement(19, "strong");
            builder.AddContent(20, product.Description);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            if (!hidePrice)
            {
                if (!hasDiscount)
                {
                    builder.OpenElement(21, "label");
                    builder.AddAttribute(22, "class", "product-price");
                    builder.AddContent(23, _businessSettings.CurrencySymbol + product.UnitPriceAmount.ToString("#,##0.##"));
                    builder.CloseElement();
                }
                else
                {
                    // The percentage is rounded up: price 30 with discount 10 gives 33.33, shown
                    // as -34%; price 80 with discount 12 gives -15%.
                    var discountPercent = Math.Ceiling(product.UnitDiscountAmount / product.UnitPriceAmount * 100);
                    builder.OpenElement(24, "label");
                    builder.AddAttribute(25, "class", "product-discount-value");
                    builder.OpenElement(26, "strong");
                    builder.AddAttribute(27, "class", "main-color");
                    builder.AddContent(28, "-" + discountPercent.ToString("#,##0.##") + "%");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(29, "\r\n                        ");
                    builder.OpenElement(30, "label");
                    builder.AddAttribute(31, "class", "product-price m-0");
                    builder.OpenElement(32, "strong");
                    builder.AddAttribute(33, "class", "main-color");
                    builder.AddContent(34, _businessSettings.CurrencySymbol + finalPrice.ToString("#,##0.##"));
                    builder.CloseElement();
                    builder.AddContent(35, " ");
                    builder.OpenElement(36, "span");
                    builder.AddAttribute(37, "class", "product-price real");
                    builder.AddContent(38, _businessSettings.CurrencySymbol + product.UnitPriceAmount.ToString("#,##0.##"));
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.AddMarkupContent(39, "\r\n            ");

            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "product-action p-3");
            builder.OpenElement(42, "p");
            builder.AddAttribute(43, "class", "text-right fs-6 fw-bold");
            if (!hidePrice)
            {
                // Quantity is nullable, so a null quantity yields a null product and only the
                // currency symbol is shown. With a final price of 68 and quantity 3, the line
                // shows 204.
                if (!hasDiscount)
                    builder.AddContent(44, _businessSettings.CurrencySymbol + (product.UnitPriceAmount * product.Quantity)?.ToString("#,##0.##"));
                else
                    builder.AddContent(45, _businessSettings.CurrencySymbol + (finalPrice * product.Quantity)?.ToString("#,##0.##"));
            }
            builder.CloseElement();
            builder.AddMarkupContent(46, "\r\n\r\n                ");

            // The stepper's clicks route to the debounced increase and decrease methods and to
            // `DeleteProduct`. Its bounds mirror the checks in those methods: at least one step,
            // at most the product's available quantity.
            builder.OpenComponent<Stepper>(47);
            builder.AddComponentParameter(48, "Trash", true);
            builder.AddComponentParameter(49, "Step", Step);
            builder.AddComponentParameter(50, "Quantity", product.Quantity.GetValueOrDefault());
            builder.AddComponentParameter(51, "TrashClick", EventCallback.Factory.Create(this, () => DeleteProduct(product)));
            builder.AddComponentParameter(52, "Max", (decimal)product.QtyGeneralProduct);
            builder.AddComponentParameter(53, "Min", Step);
            builder.AddComponentParameter(54, "IncreaseClick", EventCallback.Factory.Create(this, () => IncreaseQuantity(product)));
            builder.AddComponentParameter(55, "DecreaseClick", EventCallback.Factory.Create(this, () => DecreaseQuantity(product)));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }
        builder.CloseElement();
    }
}

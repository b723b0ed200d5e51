/*
 * Wraps a cart feed for the UI. Most calls go straight to ICartFeed, and the feed's events are
 * re-raised as this class's own events, so components subscribe to the cart rather than to the
 * feed. The insert-result event is handled here instead. It shows a localized toast for success or
 * error, and on success it also asks the feed for a new item count, which returns through
 * UpdatedItemCount. Dispose removes the four subscriptions the constructor makes.
 */
using TelvoFen.Components.Enums;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace SharedUI.Common
{
    public class Cart : ICart, IDisposable
    {
        private readonly ILocalizationService _localizationService;
        private IMcToast McToast { get; }
        private ICartFeed CartFeed { get; set; }
        
        public List<OrdersDetailModel> OrderDetails { get; set; }
     
        public event EventHandler<int> UpdatedItemCount;
        public event EventHandler<OrderModel> OrderHeaderReady;
        public event EventHandler<List<OrdersDetailModel>> OrderDetailReady;

        public Cart(ICartFeed cart, IMcToast mcToast, ILocalizationService localizationService)
        {
            _localizationService = localizationService;
            CartFeed = cart;
            McToast = mcToast;
            // These four subscriptions must be matched by the four removals in Dispose. Otherwise
            // the feed keeps a reference to this instance through its events and keeps calling
            // into it.
            CartFeed.OnInsertedItemCart += CartFeed_OnInsertedItemCart;
            CartFeed.UpdatedItemCount += CartFeed_UpdatedItemCount;
            CartFeed.OrderHeaderReady += OrderHeader_Ready;
            CartFeed.OrderDetailReady += OrderDetail_Ready;
        }

        /// <summary>
        /// Emitir el evento cuando cuando se agrega a o quita del carrito producto.
        /// </summary>
        private void CartFeed_UpdatedItemCount(object sender, int count)
        {
            // Unlike the header and detail relays, this one replaces the feed's sender with the
            // cart itself.
            UpdatedItemCount?.Invoke(this, count);
        }

        public async Task<bool> DeleteProduct(OrdersDetailModel detail)
        {
            return await CartFeed.DeleteProduct(detail);
        }

        public async Task<bool> UpdateQuantity(OrdersDetailModel detail)
        {
            return await CartFeed.UpdateQuantity(detail);
        }

        public void SyncCart()
        {
            CartFeed.SyncCart();
        }

        public void UpsertItem(UpsertItemModel item)
        {
            CartFeed.UpsertItem(item);
        }

        public void AddToCart(string productCode, decimal quantity, string productType, string json = "")
        {
            // A call with four arguments binds to this overload, because the other one would need
            // its default for json. Its fourth string is therefore taken as json, and the feed
            // always receives empty comments.
            this.CartFeed.AddToCart(productCode, quantity, productType, "", json);
        }

        public void AddToCart(string productCode, decimal quantity, string productType, string comments, string json = "")
        {
            
        }

        public void GetItemCount()
        {
            this.CartFeed.GetItemCount();
        }

        public void GetOrderHeader()
        {
            this.CartFeed.GetOrderHeader();
        }

        public async Task<OrderModel> GetOrderHeaderAsync()
        {
            return await this.CartFeed.GetOrderHeaderAsync();
        }

        public async Task<ShippingInformationModel> GetShippingInformationModel(string orderId, string routeId)
        {
            return await this.CartFeed.GetShippingInformationModel(orderId, routeId);
        }

        public void GetOrderDetail()
        {
            this.CartFeed.GetOrderDetail();
        }

        public void OrderHeader_Ready(object sender, OrderModel order)
        {
            OrderHeaderReady?.Invoke(sender, order);
        }

        public void OrderDetail_Ready(object sender, List<OrdersDetailModel> detail)
        {
            OrderDetailReady?.Invoke(sender, detail);
        }

        private void CartFeed_OnInsertedItemCart(object sender, bool success)
        {
            if (success)
            {   
                // The toast task is handed to RunAsync and not awaited, so the handler goes on
                // without waiting for the toast.
                McToast.Show(_localizationService.GetString("AddedToCart"), "success", null).RunAsync();
                // The new count comes back through CartFeed_UpdatedItemCount and is re-raised as
                // UpdatedItemCount.
                CartFeed.GetItemCount();
            }
            else
            {
                McToast.Show(_localizationService.GetString("Error"), "error", null).RunAsync();
            }
        }

        public async Task<bool> ApplyCouponCode(string couponCode)
        {
            return await this.CartFeed.ApplyCoupoCode(couponCode);
        }

        public async Task<bool> DeleteCoupon()
        {
            return await CartFeed.DeleteCoupon();
        }

        public void Dispose()
        {
            // Dispose can run more than once, because removing a handler that is no longer
            // attached does nothing in C#.
            if (CartFeed != null)
            {
                CartFeed.OnInsertedItemCart -= CartFeed_OnInsertedItemCart;
                CartFeed.UpdatedItemCount -= CartFeed_UpdatedItemCount;
                CartFeed.OrderHeaderReady -= OrderHeader_Ready;
                CartFeed.OrderDetailReady -= OrderDetail_Ready;
            }
        }
    }
}

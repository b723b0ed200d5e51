/*
 * Mediates between UI callers and the wishlist feed. Insert, delete and toggle commands go to the
 * feed, and some paths mirror a successful change in local storage. Feed events drive refreshes: a
 * successful insert or delete event triggers GetWishList. That result is raised as
 * OnResultWishList, converted to component product models and broadcast through the messaging
 * center under the "WishList" key. Handlers are attached in the constructor and are not detached
 * in this class.
 */
using TelvoFen.Components.Utils;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SharedUI.Common
{
    
    public class WishList : IWishList
    {
        private readonly IBusinessSettings _businessSettings;
        private readonly IWishListFeed _wishListFeed;
        private readonly IMessagingCenter _messagingCenter;
        private readonly IBusinessFeed _businessFeed;
        private readonly IInfoUser _infoUser;


        public WishList(IWishListFeed wishList, IBusinessSettings businessSettings,
                        IBusinessFeed businessFeed, IInfoUser infoUser, IMessagingCenter messagingCenter)
        {
            _businessFeed = businessFeed;
            _infoUser = infoUser;
            _messagingCenter = messagingCenter;
            _businessSettings = businessSettings;

            _wishListFeed = wishList;
            // These handlers form the refresh loop: insert or delete events start GetWishList,
            // whose result later arrives at WishList_OnResult.
            _wishListFeed.OnResult += WishList_OnResult;
            _wishListFeed.OnInsertedWish += WishList_OnInsertedWish;
            _wishListFeed.OnDeletedWish += WishList_OnDeletedWish;
        }

        public event EventHandler<List<ProductModel>> OnResultWishList;

        public void GetWishList()
        {
            // Started without awaiting through RunAsync; the list arrives later via the feed's
            // OnResult event, not as a return value.
            _wishListFeed.GetWishList().RunAsync();
        }

        public async Task<bool> InsertWish(string productCode)
        {
            return await _wishListFeed.InsertWish(productCode);
        }

        public async Task<bool> ToggleWish(ProductModel product)
        {
            bool success;

            // Picks delete or insert from the current IsWish flag and touches local storage only
            // when the server call succeeds; the product's IsWish is not changed here, unlike the
            // catalog overload.
            if (product.IsWish)
            {
                success = await _wishListFeed.DeleteWish(product.ProductCode);

                if (success)
                {
                    _wishListFeed.DeleteToWishListLocalStorage(product);
                }
            }
            else
            {
                success = await _wishListFeed.InsertWish(product.ProductCode);

                if (success)
                {
                    _wishListFeed.InsertToWishListLocalStorage(product);
                }
            }

            return success;
        }

        public async Task<(bool success, string result)> ToggleToWishList(string productCode)
        {
            (bool success, string result) = await _wishListFeed.ToggleToWishList(productCode);

            if(!success)
                return (success, result);

            // The feed decides the direction and reports it in the result string; only the exact
            // strings Inserted and Deleted update local storage, and any other successful result
            // is returned unchanged.
            switch (result)
            {
                case "Inserted":
                    _wishListFeed.InsertToWishListLocalStorage(productCode);
                    break;
                case "Deleted":
                    _wishListFeed.DeleteToWishListLocalStorage(productCode);
                    break;
            }

            return (success, result); ;
        }

        public async Task<bool> ToggleWish(ProductCatalogModel product)
        {
            bool success;

            if (product.IsWish)
            {
                success = await _wishListFeed.DeleteWish(product.ProductCode);
            }
            else
            {
                success = await _wishListFeed.InsertWish(product.ProductCode);
            }

            // Flips IsWish only on success: true plus a successful delete becomes false, while a
            // failed call leaves it true.
            product.IsWish = success ? !product.IsWish : product.IsWish;

            return success;
        }

        public async Task<bool> DeleteWish(string productCode)
        {
            return await _wishListFeed.DeleteWish(productCode);
        }

        /// <summary>
        /// Declared async void as an event handler. Subscribers get the raw list first; then server
        /// time is fetched and each product is converted with currency symbol, tax, auth state and
        /// ToggleToWishList as its toggle callback. A null list broadcasts an empty list, and
        /// exceptions here do not return to the feed.
        /// </summary>
        private async void WishList_OnResult(object sender, List<ProductModel> wishList)
        {
            OnResultWishList?.Invoke(this, wishList);

            var serverTime = await _businessFeed.GetServerTime();

            var productSettings = wishList?
                .Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, ToggleToWishList,
                    serverTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList() ?? [];

            _messagingCenter.Send<object, List<TelvoFen.Components.Models.Product.ProductModel>>(this, "WishList", productSettings);
        }

        private void WishList_OnInsertedWish(object sender, TelvoFen.Shared.DTO.HttpResult result)
        {
            // Only an explicit success reloads; a null or failed result does nothing, so the
            // broadcast list stays as last sent.
            if (result?.Success == true)
            {
                _wishListFeed.GetWishList().RunAsync();
            }
        }

        private void WishList_OnDeletedWish(object sender, TelvoFen.Shared.DTO.HttpResult result)
        {
            // Same rule as the insert handler: only a successful delete triggers a fresh
            // GetWishList.
            if (result?.Success == true)
            {
                _wishListFeed.GetWishList().RunAsync();
            }
        }


        public void CheckIsWish(string productCode)
        {

        }

        public void MarkWishProduct(ProductModel product)
        {
            
        }

        public void MarkWishProducts(List<ProductModel> products)
        {
            
        }
    }
}

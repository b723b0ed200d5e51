/*
 * Keeps a wish list of products in local storage under the "WishList" key, matching entries by
 * ProductCode. Read methods load the list and return it, test membership, or set IsWish on
 * products the caller passes in. Insert and delete do a read-modify-write that one shared
 * semaphore serializes. A missing stored list counts as empty everywhere except GetWishList, which
 * returns whatever storage gives.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.LocalStorage
{
    public class LocaStorageWishList
    {
        /// <summary>
        /// Static, so every instance shares it, and two concurrent inserts cannot both read the
        /// same old list and overwrite each other's addition. Only inserts and deletes take it;
        /// reads do not wait.
        /// </summary>
        private static readonly SemaphoreSlim WishListLock = new SemaphoreSlim(1, 1);
        public ILocalStorageService LocalStorageService { get; set; }
        public LocaStorageWishList(ILocalStorageService localStorageService)
        {
            LocalStorageService = localStorageService;
        }
        public Task<List<ProductModel>> GetWishList()
        {
            return LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");
        }
        public async Task<bool> CheckIsWish(string productCode)
        {
            List<ProductModel> wishList = await LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");
            wishList = wishList ?? new List<ProductModel>();
            bool result = wishList.Any(p => p.ProductCode == productCode);

            return result;
        }
        /// <summary>
        /// The stored list is read once, and each product's IsWish is overwritten with true or
        /// false, so no earlier flag survives.
        /// </summary>
        public async Task MarkWishProducts(List<ProductModel> products)
        {
            List<ProductModel> wishList = await LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");
            wishList = wishList ?? new List<ProductModel>();

            foreach (ProductModel product in products)
                product.IsWish = wishList.Any(p => p.ProductCode == product.ProductCode);
        }
        public async Task MarkWishProducts(List<ProductCatalogModel> products)
        {
            List<ProductModel> wishList = await LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");
            wishList = wishList ?? new List<ProductModel>();
            foreach (ProductCatalogModel product in products)
                product.IsWish = wishList.Any(p => p.ProductCode == product.ProductCode);
        }
        public async Task MarkWishProduct(ProductModel product)
        {
            List<ProductModel> wishList = await LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");
            wishList = wishList ?? new List<ProductModel>();

            product.IsWish = wishList.Any(p => p.ProductCode == product.ProductCode);
        }
        internal async Task InsertToWishList(ProductModel product)
        {
            await WishListLock.WaitAsync();
            try
            {
                List<ProductModel> wishList = await LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");

                wishList ??= new List<ProductModel>();

                // A code already present is skipped, which keeps at most one entry per ProductCode
                // and writes storage only when the list changed.
                if (!wishList.Any(p => p.ProductCode == product.ProductCode))
                {
                    wishList.Add(product);
                    LocalStorageService.SetItem("WishList", wishList);
                }
            }
            finally
            {
                WishListLock.Release();
            }
        }
        internal void DeleteToWishList(ProductModel product)
        {
            DeleteToWishList(product.ProductCode);
        }
        internal async Task DeleteToWishList(string productCode)
        {
            await WishListLock.WaitAsync();
            try
            {
                List<ProductModel> wishList = await LocalStorageService.GetItemAsync<List<ProductModel>>("WishList");
                wishList = wishList ?? new List<ProductModel>();
                // Find returns only the first match; because inserts keep codes unique, this
                // removes that code's single entry, and an absent code leaves storage untouched.
                ProductModel product = wishList.Find(p => p.ProductCode == productCode);


                if (product != null)
                {
                    wishList.Remove(product);
                    LocalStorageService.SetItem("WishList", wishList);
                }
            }
            finally
            {
                WishListLock.Release();
            }
        }
    }
}

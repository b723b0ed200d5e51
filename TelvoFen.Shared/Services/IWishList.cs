/*
 * Wish list contract keyed by product code: check, insert, delete and toggle entries, mark single
 * or listed ProductModel items, and raise OnResultWishList with a product list.
 */
using TelvoFen.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace TelvoFen.Shared.Services
{
    public interface IWishList
    {
        void CheckIsWish(string productCode);
        Task<bool> DeleteWish(string productCode);
        void GetWishList();
        Task<bool> InsertWish(string productCode);
        void MarkWishProduct(ProductModel product);
        void MarkWishProducts(List<ProductModel> products);

        /// <summary>
        /// Unlike the bool-returning calls, this returns a success flag paired with a result
        /// string, and takes only a code.
        /// </summary>
        Task<(bool success, string result)> ToggleToWishList(string productCode);
        /// <summary>
        /// ToggleWish is overloaded for a catalog product and a plain product.
        /// </summary>
        Task<bool> ToggleWish(ProductCatalogModel product);
        Task<bool> ToggleWish(ProductModel product);

        event EventHandler<List<ProductModel>> OnResultWishList;
    }
}

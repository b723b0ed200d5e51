using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Feed;

/// <summary>
/// Manages all processes related to the user's wish lists.
/// </summary>
public interface IWishListFeed
{
    /// <summary>
    /// Event when the deleted result is success
    /// </summary>
    event EventHandler<HttpResult> OnDeletedWish;

    /// <summary>
    /// Event when the inserted result is success
    /// </summary>
    event EventHandler<HttpResult> OnInsertedWish;

    /// <summary>
    /// Event when ProductModel result is success
    /// </summary>
    event EventHandler<List<ProductModel>> OnResult;

    /// <summary>
    /// Evaluates if the last searched product code is in the wish list.
    /// If the product exists, then it rmeoves it, otherwise insert it.
    /// </summary>
    /// <returns></returns>
    Task<(bool Result, string MessageResult)> ToggleToWishList(string productCode);

    /// <summary>
    /// Checks if the product is wish.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    Task<bool> CheckIsWish(string productCode);

    /// <summary>
    /// Removes the product from wish list storage.
    /// </summary>
    /// <param name="product">The product.</param>
    void DeleteToWishListLocalStorage(ProductModel product);

    /// <summary>
    /// Removes the product from wish list storage.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    void DeleteToWishListLocalStorage(string productCode);

    /// <summary>
    /// Deletes the wish.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    Task<bool> DeleteWish(string productCode);

    /// <summary>
    /// Get the products most sold for connected user  
    /// </summary>
    Task<List<ProductModel>> GetRelatedProductstWishlist(string sortOrder, int pageSize, int pageIndex, int seed = 10,
        string? keywords = null);

    /// <summary>
    /// Gets all products that marks the user in the wish list.
    /// </summary>
    /// <returns></returns>
    Task<List<ProductModel>> GetWishList();

    /// <summary>
    /// Gets the wish list asynchronous if not on local storage.
    /// </summary>
    /// <returns></returns>
    Task GetWishListIfNotOnLocalStorage();

    /// <summary>
    /// Gets the wish list paginated.
    /// </summary>
    /// <param name="pageSize">Size of the page.</param>
    /// <param name="pageIndex">Index of the page.</param>
    /// <param name="keywords">Filter by Name, Brand, Category or ProductCode</param>
    /// <returns></returns>
    Task<List<ProductModel>> GetWishListPaginated(int pageSize, int pageIndex, string keywords = null);

    /// <summary>
    /// Inserts the product to the wish list local storage.
    /// </summary>
    /// <param name="product">The product.</param>
    void InsertToWishListLocalStorage(ProductModel product);

    /// <summary>
    /// Inserts the product to the wish list.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    Task InsertToWishListLocalStorage(string productCode);

    /// <summary>
    /// Inserts the wish.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    Task<bool> InsertWish(string productCode);

    /// <summary>
    /// Marks a product as wish.
    /// </summary>
    /// <param name="product">The product.</param>
    void MarkWishProduct(ProductModel product);

    /// <summary>
    /// Marks in the catalog all the products shown in the list.
    /// </summary>
    void MarkWishProducts(List<ProductCatalogModel> products);

    /// <summary>
    /// Marks in the catalog all the products shown in the list.
    /// </summary>
    /// <param name="products">The products.</param>
    void MarkWishProducts(List<ProductModel> products);
}

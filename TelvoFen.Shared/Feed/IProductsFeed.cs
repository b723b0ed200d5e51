using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Product;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Feed;

public interface IProductsFeed
{
    /// <summary>
    /// Event when product detail result is success
    /// </summary>
    event EventHandler<ProductModel> OnResult;

    event EventHandler<bool> OnCommentAdded;

    /// <summary>
    /// Returns carousel type with products
    /// </summary>
    /// <param name="carouselType">New, Top10, PrecioEspecial</param>
    /// <param name="includeCustomFields">WITHOUTCUSTOMFIELDS, WITHCUSTOMFIELDS</param>
    /// <param name="includeCombos">WITHOUTCOMBOS, WITHCOMBOS</param>
    /// <returns></returns>
    Task<CarouselProductModel> GetCarouselProductsAsync(string carouselType,
        string includeCustomFields = "WITHOUTCUSTOMFIELDS", string includeCombos = "WITHOUTCOMBOS");

    /// <summary>
    /// Gets a list of products that have discounts on top
    /// </summary>
    /// <param name="top">Number of products to return</param>
    /// <param name="sortBy">Name of the sorting option </param>
    /// <param name="saveInStorage">Should save the result in the storage</param>
    /// <returns></returns>
    Task<List<ProductModel>> GetDiscountProductsAsync(int top, string sortBy = "DEFAULT", bool saveInStorage = true);

    /// <summary>
    /// Gets the selecte products asynchronous.
    /// </summary>
    /// <param name="productCodes">The product codes.</param>
    /// <returns></returns>
    Task<List<ProductModel>> GetSelecteProductsAsync(List<string> productCodes);

    /// <summary>
    /// Gets the product detail with event result.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    void GetDetailWithEvent(string productCode);

    /// <summary>
    /// Adds the comment with event.
    /// </summary>
    /// <param name="commentsViewModel">Data of the comment.</param>
    void AddCommentWithEvent(CommentsViewModel commentsViewModel);

    /// <summary>
    /// Finds the product saved in database.
    /// </summary>
    /// <param name="productCode">The product code.</param>
    /// <returns></returns>
    Task<ProductModel> FindDetailInLocalDataAsync(string productCode);

    /// <summary>
    /// Gets the carousel bycategories.
    /// </summary>
    /// <param name="categories">The categories.</param>
    /// <returns></returns>
    Task<Dictionary<string, List<ProductModel>>> GetCarouselBycategories(string categories);

    /// <summary>
    /// Gets the category path of a product.
    /// </summary>
    /// <param name="productCode">Product code</param>
    /// <returns></returns>
    Task<List<CategoryPathModel>> GetCategoryPath(string productCode);

    /// <summary>
    /// Gets the most seller products.
    /// </summary>
    /// <param name="itemCount">The item count.</param>
    /// <param name="categoryCode">The category code.</param>
    /// <returns></returns>
    Task<List<ProductModel>> GetMostSellerProducts(int itemCount, string categoryCode);

    /// <summary>
    /// Gets the products most sold for connected user
    /// </summary>
    /// <returns></returns>
    Task<List<ProductModel>> GetMostSellerRelatedProductsByUser(string sortOrder, int pageSize, int pageIndex,
        int seed = 10, string? keywords = null);

    /// <summary>
    /// Gets the relational products by most viewed products.
    /// </summary>
    /// <param name="sortOrder">The sort order.</param>
    /// <param name="pageSize">Size of the page.</param>
    /// <param name="pageIndex">Index of the page.</param>
    /// <param name="seed">The seed.</param>
    /// <returns></returns>
    Task<List<ProductModel>> GetRelationalProductsByMostViewedProducts(string sortOrder, int pageSize, int pageIndex,
        int seed = 10, string? keywords = null);

    /// <summary>
    /// Gets the most viewed products by user.
    /// </summary>
    /// <param name="pageSize">Size of the page.</param>
    /// <param name="pageIndex">Index of the page.</param>
    /// <param name="keywords">The keywords.</param>
    /// <returns></returns>
    Task<List<ProductModel>> GetMostViewedProductsByUser(int pageSize, int pageIndex, string? keywords = null);
}

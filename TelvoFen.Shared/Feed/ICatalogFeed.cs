/*
 * Declares catalog access in two styles. One style uses settable product and category lists with
 * events for catalog, best-seller and category-tree results. The other uses awaitable methods that
 * return their data directly. The closing region groups the methods that return values without
 * raising events. By argument type, CategoryTreeWithEvent pairs with OnTreeCategoryReady, and
 * GetMostsSellers pairs with OnMostSellers.
 */
#region

using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;

#endregion

namespace TelvoFen.Shared.Feed;

public interface ICatalogFeed
{
    List<ProductModel> FeaturedProducts { get; set; }
    List<ProductModel> ProductWithDiscounts { get; set; }
    List<ProductModel> MostViewed { get; set; }
    List<CategoriesModel> Categories { get; set; }
    /// <summary>
    /// OnPropertyChanged passes the feed itself as its argument, so handlers read the updated lists
    /// from it.
    /// </summary>
    event EventHandler<ICatalogFeed> OnPropertyChanged;
    event EventHandler<CatalogModel> OnCatalogFound;

    event EventHandler<List<ProductModel>> OnMostSellers;

    event EventHandler<List<TreeCategoryModel>> OnTreeCategoryReady;

    void Build();
    Task<CategoriesModel> GetCategory(string categoryCode);
    Task<List<CategoriesModel>> GetAllCategory();
    Task<List<string>> GetAllBrands();
    /// <summary>
    /// If omitted, buildComplete is false and saveInLocalStorage is true.
    /// </summary>
    void CategoryTreeWithEvent(string catalog, string categoryCode, bool buildComplete = false, bool saveInLocalStorage = true);
    /// <summary>
    /// The return type is nullable, so callers must handle the case where no category matches the
    /// code.
    /// </summary>
    TreeCategoryModel? GetCategoryAndParent(List<TreeCategoryModel> tree, string categoryCode);
    Task GetTreeCategoryInLocalStorage(string catalog, string categoryCode, bool buildComplete);
    Task<List<TreeCategoryModel>> GetTreeCategory(string categoryCode);
    Task<CatalogModel> FindAsync(FilterCatalogDTO filter);
    Task GetMostsSellers(string categoryCode);
    Task<List<ProductModel>> GetProductDeals();
    /// <summary>
    /// One overload takes a catalog and a storage flag that defaults to true; the other takes only
    /// a category code.
    /// </summary>
    Task<List<TreeCategoryModel>> GetCategoryTreesAsync(string catalog, string categoryCode, bool saveInLocalStorage = true);
    Task<List<TreeCategoryModel>> GetCategoryTreesAsync(string categoryCode);

    #region New implementation without events
    Task<List<CategoriesModel>> GetApiAllCategoryAsync();
    /// <summary>
    /// Builds the tree synchronously from an already fetched category list, for example the result
    /// of GetApiAllCategoryAsync.
    /// </summary>
    List<TreeCategoryModel> BuildTreeCategories(List<CategoriesModel> categories, string categoryCode);
    #endregion
}

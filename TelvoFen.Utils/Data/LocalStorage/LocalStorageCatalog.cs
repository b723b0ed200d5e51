/*
 * Serves a product catalog stored through ILocalStorageService, where each part of the catalog
 * sits under its own "Catalog.*" key, alongside separate category and brand keys. SaveCatalog puts
 * the model into the in-memory CatalogModel and writes its parts in the background. GetCatalog
 * returns that cached model, or rebuilds it from the stored keys and caches it. Find runs the
 * query path: it loads the catalog, filters it by category subtree, price and brand, then sorts
 * and pages it, and sorts the page again. The deals, category, brand and tree readers go straight
 * to storage and bypass the cache.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Utils;

namespace TelvoFen.Utils.Data.LocalStorage;

public class LocalStorageCatalog
{
    /// <summary>
    /// Shared in-memory copy of the catalog. SaveCatalog sets it, and so does the first GetCatalog
    /// that has to load from storage. Once set, GetCatalog and GetProducts answer from it without
    /// reading storage, and nothing here clears it.
    /// </summary>
    private CatalogModel CatalogModel { get; set; }

    public ILocalStorageService LocalStorageService { get; set; }

    public LocalStorageCatalog(ILocalStorageService localStorageService)
    {
        LocalStorageService = localStorageService;
    }

    /// <summary>
    /// FilterProducts already sorts before it cuts the page, so the second sort here only reorders
    /// the products of the returned page.
    /// </summary>
    internal async Task<CatalogModel> Find(FilterCatalogDTO filter)
    {
        var catalog = await GetCatalog().ConfigureAwait(false);
        catalog = FilterProducts(catalog, filter);
        return SortProducts(catalog, filter);
    }

    /// <summary>
    /// Replaces catalog.Products with a newly ordered list and returns the same catalog instance.
    /// OrderBy and OrderByDescending are stable, so products with equal keys keep their relative
    /// order.
    /// </summary>
    private CatalogModel SortProducts(CatalogModel catalog, FilterCatalogDTO filter)
    {
        try
        {
            switch (filter.OrderBy)
            {
                // A null OrderBy, or any value not listed below, falls here and sorts by SortOrder
                // ascending.
                default:
                    catalog.Products = catalog.Products.OrderBy(p => p.SortOrder).ToList();
                    break;
                case "DEFAULT-DESC":
                    catalog.Products = catalog.Products.OrderByDescending(p => p.SortOrder).ToList();
                    break;
                case "NAME":
                    catalog.Products = catalog.Products.OrderBy(p => p.ProductName).ToList();
                    break;
                case "NAME-DESC":
                    catalog.Products = catalog.Products.OrderByDescending(p => p.ProductName).ToList();
                    break;
                case "PRODUCTCODE":
                    catalog.Products = catalog.Products.OrderBy(p => p.ProductCode).ToList();
                    break;
                case "PRODUCTCODE-DESC":
                    catalog.Products = catalog.Products.OrderByDescending(p => p.ProductCode).ToList();
                    break;
                case "PRICE":
                    catalog.Products = catalog.Products.OrderBy(p => p.Price).ToList();
                    break;
                case "PRICE-DESC":
                    catalog.Products = catalog.Products.OrderByDescending(p => p.Price).ToList();
                    break;
                case "CREATION":
                    catalog.Products = catalog.Products.OrderBy(p => p.CreationDate).ToList();
                    break;
                case "CREATION-DESC":
                    catalog.Products = catalog.Products.OrderByDescending(p => p.CreationDate).ToList();
                    break;
                // "MOSTVIEWED" sorts with the fewest views first; the "-DESC" variant puts the
                // most viewed first.
                case "MOSTVIEWED":
                    catalog.Products = catalog.Products.OrderBy(p => p.ViewsCount).ToList();
                    break;
                case "MOSTVIEWED-DESC":
                    catalog.Products = catalog.Products.OrderByDescending(p => p.ViewsCount).ToList();
                    break;
            }
        }
        catch (Exception error)
        {
            // If a key comparison throws, the error is only written to the console, and the
            // catalog is returned with the order it had before this call.
            Console.WriteLine(error.ToString());
        }
        return catalog;
    }

    internal async Task<List<ProductModel>> GetMostSellers(string categoryCode)
    {
        CatalogModel catalog = await GetCatalog().ConfigureAwait(false);
        // Matches only categoryDetails rows for this exact category code, so products in
        // subcategories are not included. A null catalog, null Products or null CategoryDetails
        // gives an empty list.
        List<ProductCatalogModel> mostSellers = catalog?.Products?.Where(p => catalog?.CategoryDetails?.Any(_p => _p.CategoryCode == categoryCode && _p.ProductCode == p.ProductCode) ?? false).OrderByDescending(p => p.ProductsSold).ToList() ?? [];
        return mostSellers.ToProductModel().ToList();
    }

    internal async Task<List<ProductModel>> GetAllProductDeals()
    {
        // Reads the product list straight from storage rather than the cached catalog. It keeps
        // discounted products, puts the best sellers first, and returns an empty list if nothing
        // is stored.
        List<ProductCatalogModel> deals = (await LocalStorageService.GetItemAsync<List<ProductCatalogModel>>("Catalog.Products", false, true))
            ?.Where(p => p.WithDiscount)
            ?.OrderByDescending(p => p.ProductsSold)
            ?.ToList() ?? [];

        return deals.ToProductModel().ToList();
    }

    internal async Task<List<CategoriesModel>> GetCategories() =>
        await LocalStorageService.GetItemAsync<List<CategoriesModel>>("AllCategories", false, true) ?? [];

    internal async Task<List<CategoriesDetailModel>> GetCategoryDetail() =>
        await LocalStorageService.GetItemAsync<List<CategoriesDetailModel>>("Catalog.CategoryDetails", false, true) ?? [];

    /// <summary>
    /// Read without the two extra arguments, matching how SaveOnlyBrands writes this key.
    /// </summary>
    internal async Task<List<string>> GetAllBrands() =>
        await LocalStorageService.GetItemAsync<List<string>>("AllBrands") ?? [];

    /// <summary>
    /// Builds a new CatalogModel so the cached one is not changed. Metadata is copied across, while
    /// Products and Brands start empty and are filled only when the catalog has products.
    /// </summary>
    private CatalogModel FilterProducts(CatalogModel catalog, FilterCatalogDTO filter)
    {
        CatalogModel response = new()
        {
            Brands = [],
            Categories = catalog.Categories,
            CategoryDetails = catalog.CategoryDetails,
            metaDescription = catalog.metaDescription,
            metaKeywords = catalog.metaKeywords,
            MostSellers = catalog.MostSellers,
            MostViews = catalog.MostViews,
            Products = [],
            SelectedCategory = catalog.SelectedCategory,
            SoldProducts = catalog.SoldProducts,
            TotalPages = catalog.TotalPages,
            TotalRecords = catalog.TotalRecords,
            VariantFilters = catalog.VariantFilters,
        };
        if (catalog != null && catalog?.Products != null)
        {
            var categories = GetAllCategories(filter.CategoryCode, catalog.Categories);
            // GetAllCategories returns only descendants, so the requested code is added here to
            // include products attached directly to it. A null CategoryCode expands to the
            // categories whose ParentCategory is null, plus their descendants.
            categories.Add(filter.CategoryCode);

            // CategoryDetails links category codes to product codes. A product listed under
            // several of the chosen categories gives duplicate codes here, but Contains still
            // keeps each product once.
            var productCodes = catalog.CategoryDetails?.Where(product => categories.Contains(product.CategoryCode)).Select(product => product.ProductCode).ToList() ?? [];
            response.Products = catalog.Products.Where(product => productCodes.Contains(product.ProductCode)).ToList();

            // Brands are collected from every product in the catalog, not just the filtered ones.
            // Blank and whitespace-only brands are dropped; the kept values are not trimmed.
            response.Brands = catalog.Products
                                .Select(p => p.Brand)
                                .Where(brand => !string.IsNullOrEmpty(brand?.Trim()))
                                .Distinct()
                                .ToList();

            // A bound of zero or less switches that side of the price range off. Both bounds are
            // inclusive.
            if (filter.PriceStart > 0)
                response.Products = response.Products.Where(product => product.Price >= filter.PriceStart).ToList();

            if (filter.PriceEnd > 0)
                response.Products = response.Products.Where(product => product.Price <= filter.PriceEnd).ToList();

            if (filter.Brands?.Count > 0)
                response.Products = response.Products.Where(product => filter.Brands.Select(b => b.ToLower()).Contains(product.Brand?.ToLower() ?? string.Empty)).ToList();

            response = SortProducts(response, filter);
            // Counted after filtering and before paging, so it is the size of the full result, not
            // of one page.
            response.TotalRecords = response.Products.Count;

            // PageIndex starts at 1. The page count rounds up: with 23 products and PageSize 10,
            // TotalPages is (23+9)/10 = 3, and page 3 skips 20 and takes 3. If either value is
            // zero or less, all products are returned and TotalPages keeps the copied value.
            if (filter.PageSize > 0 && filter.PageIndex > 0)
            {
                response.TotalPages = (response.Products.Count + filter.PageSize - 1) / filter.PageSize;
                response.Products = response.Products.Skip(filter.PageSize * (filter.PageIndex - 1)).Take(filter.PageSize).ToList();
            }
        }
        return response;
    }

    /// <summary>
    /// Depth-first search for the descendants of categoryCode: direct children come first, then
    /// each child's subtree. Parent links must not form a cycle, because the recursion stops only
    /// at a category with no children.
    /// </summary>
    private List<string> GetAllCategories(string categoryCode, List<CategoriesModel>? allCategories)
    {
        List<string> children = allCategories?.Where(c => c.ParentCategory == categoryCode)?.Select(c => c.CategoryCode)?.ToList() ?? [];
        List<string> subCategories = [];
        if (children.Count == 0) return children;
        foreach (string child in children)
            subCategories.AddRange(GetAllCategories(child, allCategories));
        children.AddRange(subCategories);
        return children;
    }

    internal Task<List<TreeCategoryModel>> GetTreeCategories() =>
        LocalStorageService.GetItemAsync<List<TreeCategoryModel>>("CategoryTree", false);

    /// <summary>
    /// Returns without waiting for the write to finish.
    /// </summary>
    internal void SaveOnlyCategories(List<CategoriesModel> categories) =>
        LocalStorageService.SetItem("AllCategories", categories, false, true).RunAsync();

    /// <summary>
    /// Stores the distinct non-blank brands in alphabetical order. A null product list stores null.
    /// </summary>
    internal void SaveOnlyBrands(List<ProductCatalogModel> products) =>
        LocalStorageService.SetItem("AllBrands", products?.Select(p => p.Brand).Where(brand => !string.IsNullOrEmpty(brand?.Trim())).Distinct().OrderBy(brand => brand)).RunAsync();

    /// <summary>
    /// The cache is set before the writes start, so reads in this instance see the new data at
    /// once. TotalPages, TotalRecords and VariantFilters are not written, and GetCatalog does not
    /// read them back.
    /// </summary>
    internal void SaveCatalog(CatalogModel data)
    {
        this.CatalogModel = data;
        Task.Run(async () =>
        {
            await Task.WhenAll(
                LocalStorageService.SetItem("Catalog.CategoryDetails", data.CategoryDetails, false, true),
                LocalStorageService.SetItem("Catalog.SelectedCategory", data.SelectedCategory),
                LocalStorageService.SetItem("Catalog.metaKeywords", data.metaKeywords),
                LocalStorageService.SetItem("Catalog.Brands", data.Brands),
                LocalStorageService.SetItem("Catalog.Categories", data.Categories),
                LocalStorageService.SetItem("Catalog.metaDescription", data.metaDescription),
                LocalStorageService.SetItem("Catalog.MostSellers", data.MostSellers),
                LocalStorageService.SetItem("Catalog.MostViews", data.MostViews),
                LocalStorageService.SetItem("Catalog.Products", data.Products, false, true),
                LocalStorageService.SetItem("Catalog.SoldProducts", data.SoldProducts)
            );
        }).ConfigureAwait(false);
    }

    internal async Task<CatalogModel> GetCatalog()
    {
        // A cached model is returned as is, not cloned, so callers share it.
        if (CatalogModel != null) return CatalogModel;

        var (categoryDetails, selectedCategory, metaKeywords, brands, categories, metaDescription, mostSellers, mostViews, products, soldProducts) = await TaskExecutor.WhenAll(
                    LocalStorageService.GetItemAsync<List<CategoriesDetailModel>>("Catalog.CategoryDetails", false, true),
                    LocalStorageService.GetItemAsync<string>("Catalog.SelectedCategory"),
                    LocalStorageService.GetItemAsync<string>("Catalog.metaKeywords"),
                    LocalStorageService.GetItemAsync<List<string>>("Catalog.Brands"),
                    LocalStorageService.GetItemAsync<List<CategoriesModel>>("Catalog.Categories"),
                    LocalStorageService.GetItemAsync<string>("Catalog.metaDescription"),
                    LocalStorageService.GetItemAsync<List<ProductCatalogModel>>("Catalog.MostSellers"),
                    LocalStorageService.GetItemAsync<List<ProductCatalogModel>>("Catalog.MostViews"),
                    LocalStorageService.GetItemAsync<List<ProductCatalogModel>>("Catalog.Products", false, true),
                    LocalStorageService.GetItemAsync<List<ProductsSoldModel>>("Catalog.SoldProducts")
            ).ConfigureAwait(false);

        CatalogModel = new CatalogModel
        {
            CategoryDetails = categoryDetails,
            SelectedCategory = selectedCategory,
            metaKeywords = metaKeywords,
            Brands = brands,
            Categories = categories,
            metaDescription = metaDescription,
            MostSellers = mostSellers,
            MostViews = mostViews,
            Products = products,
            SoldProducts = soldProducts
        };

        // Only the call that loads from storage returns a clone; the stored instance stays in the
        // cache.
        return (CatalogModel)CatalogModel?.Clone();
    }

    /// <summary>
    /// Returns the cached model's own list when there is one. Otherwise it reads storage each time,
    /// and does not fill the cache.
    /// </summary>
    public async Task<List<ProductCatalogModel>> GetProducts()
    {
        if (CatalogModel != null) return CatalogModel.Products;

        return await LocalStorageService.GetItemAsync<List<ProductCatalogModel>>("Catalog.Products", false, true).ConfigureAwait(false);
    }
}

/*
 * Keeps an in-memory copy of a business's product catalog and answers category, brand,
 * category-tree, best-seller and product queries, choosing between the sync service and local
 * storage by network state. The constructor hooks a network-status handler and a one-shot
 * 10-second timer, then calls Build, so the first catalog load runs on the timer's Elapsed thread
 * after a delay, and each return to Online calls Build again. BuildIsStart blocks overlapping
 * builds until a data callback clears it. UpdateProducts then refills the derived product lists
 * and raises OnPropertyChanged. Several queries hand back results through events
 * (OnTreeCategoryReady, OnMostSellers, OnCatalogFound, ReadyCategoryDetail), so callers must
 * subscribe before calling.
 */
using System.Timers;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data.LocalStorage;
using static TelvoFen.Shared.Enums.MonitorNetworkEnums;

namespace TelvoFen.Utils.Data.Feed;

public class CatalogFeed : ICatalogFeed, IDisposable
{
    public ISync _dataSync;
    public IWishListFeed _wishListFeed;
    public LocalStorageCatalog _localStorageCatalog;
    public IMonitorStatusNetwork _monitorStatusNetwork;
    public LocaStorageWishList _locaStorageWishList;
    private IBusinessSettings _BusinessSettings;
    private readonly IBranchOfficeSettings _branchOfficeSettings;

    /// <summary>
    /// Last catalog passed to UpdateProducts; BuildCatalog passes it back to Trigger once products
    /// exist.
    /// </summary>
    private CatalogModel CatalogModel { get; set; }
    /// <summary>
    /// Null until the first UpdateProducts. GetMostViewProducts, GetNewProducts,
    /// GetFeaturedProducts and GetProductsWithDiscounts read it without a null check, so they
    /// depend on UpdateProducts having run first.
    /// </summary>
    private List<ProductModel> AllProducts { get; set; }
    public List<ProductModel> FeaturedProducts { get; set; }
    public List<ProductModel> ProductWithDiscounts { get; set; }
    public List<ProductModel> MostViewed { get; set; }
    public List<CategoriesModel> Categories { get; set; }
    public DataModel<CatalogModel> CatalogDataModel { get; set; }
    public System.Timers.Timer CatalogTimer { get; set; }
    /// <summary>
    /// Set by Build and cleared only in DataSync_DataResult and DataSync_Success; until one of
    /// those runs, Build returns without restarting the timer.
    /// </summary>
    public bool BuildIsStart { get; set; }

    #region "Constructor"
    #endregion
    public CatalogFeed(ISync dataSync,
                        IWishListFeed wishListFeed,
                        IMonitorStatusNetwork monitorStatusNetwork,
                        LocalStorageCatalog localStorageCatalog,
                        LocaStorageWishList locaStorageWishList,
                        IBranchOfficeSettings branchOfficeSettings,
                        IBusinessSettings businessSettings)
    {
        _dataSync = dataSync;
        _wishListFeed = wishListFeed;
        _localStorageCatalog = localStorageCatalog;
        _monitorStatusNetwork = monitorStatusNetwork;
        _locaStorageWishList = locaStorageWishList;
        _BusinessSettings = businessSettings;
        _branchOfficeSettings = branchOfficeSettings;
        // Subscribed before Build so a later switch to Online starts a new build; Dispose removes
        // this handler.
        _monitorStatusNetwork.OnNetworkStatusChanged += MonitorStatusNetwork_OnNetworkStatusChanged;
        CatalogTimer = new System.Timers.Timer();
        // With AutoReset false the timer fires once per Start, and only Build restarts it.
        CatalogTimer.AutoReset = false;
        CatalogTimer.Interval = TimeSpan.FromSeconds(10).TotalMilliseconds;
        CatalogTimer.Elapsed += BuildCatalog;

        // Called last, after the timer and handler are wired, so the first load happens one
        // interval (10 s) after construction.
        Build();
    }

    private void CreateCatalogDataModel()
    {
        // Rebuilt on each first-load pass so the filter picks up the current business id, language
        // and branch office (which may be null through ?.). Storage reads and writes go through
        // the two Override methods below. Only non-null data passes SaveConditionalPredicate, and
        // ValidateForGetApi yields true when the data or its Products list is null.
        CatalogDataModel = new DataModel<CatalogModel>()
        {
            RequestType = RequestTypes.HttpPost,
            SourceType = SourceType.ApiBeforeLocal,
            Uri = "api/Catalog/AllProducts",
            ProcessCompressedApiResponse = true,
            LocalStorageName = "<--Esto se guarda por separado-->",
            PostContentParameters = FilterCatalogDTO.GetDefaultFilter(_BusinessSettings.BusinessId, _BusinessSettings.Language, _branchOfficeSettings.BranchOffice?.BrachOfficeId),
            DataResult = DataSync_DataResult, //Se ejecuta cada vez dentro del ciclo de vida del componente
            SaveConditionalPredicate = (data) => data != null,
            AsyncSuccess = DataSync_Success, //Esta funci칩n se ejecuta cuando la tarea se completa
            ValidateExecuteProcess = true,
            CompressData = true, //Comprime la respuesta del API
            OverrideSaveOnLocalStorage = OverrideSaveOnLocalStorage,
            OverrideGetOnLocalStorage = OverrideGetOnLocalStorage,
            ValidateForGetApi = (data) => Task.FromResult(data?.Products == null),
            OnBeforeSaveInLocalStorage = async data =>
            {
                // Before saving, each product is stamped with the current time and the wish list
                // is loaded so products can be marked. Categories and brands are then stored
                // separately, and the lambda always returns true.
                data?.Products?.ForEach(p => { p.SaveInLocalStorageDate = DateTime.Now; });
                // Awaited before MarkWishProducts so the marks are made against a loaded wish
                // list.
                await _wishListFeed.GetWishListIfNotOnLocalStorage().ConfigureAwait(false);
                if (data?.Products?.Count > 0)
                {
                    _wishListFeed.MarkWishProducts(data.Products);
                }
                _localStorageCatalog.SaveOnlyCategories(data?.Categories);
                _localStorageCatalog.SaveOnlyBrands(data?.Products);
                return true;
            },
            AsyncError = DataSync_AsyncError,
        };
    }

    /// <summary>
    /// The key, protect and compress arguments are ignored; the catalog always comes from
    /// LocalStorageCatalog.GetCatalog.
    /// </summary>
    private async Task<CatalogModel> OverrideGetOnLocalStorage(string key, bool protect, bool compressdata)
    {
        return await _localStorageCatalog.GetCatalog().ConfigureAwait(false);
    }

    private void OverrideSaveOnLocalStorage(string key, CatalogModel data, bool protect, bool compressData)
    {
        // The key, protect and compress arguments are ignored; LocalStorageCatalog decides how the
        // catalog is stored.
        _localStorageCatalog.SaveCatalog(data);
    }

    public void Build()
    {
        // Example: if the network goes Online twice within 10 s, the second call returns here and
        // only one timer tick runs a build.
        if (BuildIsStart) return;
        BuildIsStart = true;
        CatalogTimer.Start();
    }

    //Se ejecuta cuando el timer termina para que la primera accesoria pueda agregar opciones y no realizr el build
    private async void BuildCatalog(object sender, ElapsedEventArgs e)
    {
        // Once products are loaded, the existing data model and catalog are handed to Trigger.
        // That model exists at this point because UpdateProducts is only reached through its
        // callbacks. Otherwise the request is built fresh and awaited.
        if (AllProducts?.Count > 0)
        {
            _dataSync.Trigger(CatalogDataModel, CatalogModel);
            return;
        }

        CreateCatalogDataModel();
        await _dataSync.Get(CatalogDataModel, back: false).ConfigureAwait(false);

    }

    private async Task<List<CategoriesModel>> GetAllCategoryFromService()
    {
        // Offline returns locally stored categories sorted by SortOrder; online returns the API
        // list without sorting here.
        if (!_monitorStatusNetwork.Online)
        {
            return await GetAllCategory();
        }
        return await GetApiAllCategoryAsync();
    }

    //Obtiene (de servicio) el detalle de las categorias (Producto, Categoria)
    private async Task GetCategoryDetailFromService()
    {
        // Offline it returns at once, and ReadyCategoryDetail is not raised.
        if (!_monitorStatusNetwork.Online) return;
        await _dataSync.Get<List<CategoriesDetailModel>>(new DataModel<List<CategoriesDetailModel>>
        {
            RequestType = RequestTypes.Http,
            CompressData = true,
            Uri = $"api/Catalog/CategoryDetail/{_BusinessSettings.BusinessId}",
            SourceType = SourceType.ApiBeforeLocal,
            LocalStorageName = "Catalog.CategoryDetails",
            OnBeforeSaveInLocalStorage = s => Task.FromResult(s?.Any() ?? false),
            DataResult = s =>
            {
                // The event carries no data; subscribers read the details themselves, as
                // GetCategoyCode does from local storage.
                ReadyCategoryDetail?.Invoke(this, EventArgs.Empty);
            }
        }, back: false);
    }

    //Obtiene el codigo de categoria a partir del codigo de producto
    public async Task<string> GetCategoyCode(string productCode)
    {
        // Reads only local storage. It returns an empty string when there are no details or no
        // match, and the first entry wins if a product code repeats.
        var details = await _localStorageCatalog.GetCategoryDetail();
        return details?.FirstOrDefault(c => c.ProductCode == productCode)?.CategoryCode ?? string.Empty;
    }

    //Obtiene la informaci칩n de una categoria a partir del c칩digo de categoria
    public async Task<CategoriesModel> GetCategory(string categoryCode)
    {
        var _localStorageData = await GetAllCategoryFromService();
        // Null when the list is null or no category has that code.
        return _localStorageData?.Find(c => c.CategoryCode == categoryCode);
    }

    //Obtiene todas las categorias desde el localstorage
    public async Task<List<CategoriesModel>> GetAllCategory()
    {
        var _localStorageData = await _localStorageCatalog.GetCategories();
        // Null if local storage returns null; otherwise sorted ascending by SortOrder.
        return _localStorageData?.OrderBy(c => c.SortOrder).ToList();
    }

    //Obitne los brands del local storage
    public async Task<List<string>> GetAllBrands()
    {
        // Online goes through the API request below; offline uses brands saved by
        // OnBeforeSaveInLocalStorage.
        if (_monitorStatusNetwork.Online)
        {
            return await GetCategoriesBrands();
        }
        return await _localStorageCatalog.GetAllBrands();
    }

    private async Task<List<string>> GetCategoriesBrands()
    {
        var brand = new DataModel<List<string>>()
        {
            RequestType = RequestTypes.HttpPost,
            Uri = "api/Catalog/Brands",
            PostContentParameters = new CategoriesBrandDTO() { BusinessId = _BusinessSettings.BusinessId, ObjectId = "Catalog" },
            SourceType = SourceType.ApiBeforeLocal,
            LocalStorageName = "AllBrands"
        };
        // The "AllBrands" queue key is cancelled and this request's token source registered under
        // it, the same pattern CategoryTreeWithEvent and GetMostsSellers use with their own keys.
        _dataSync.CancelQueue("AllBrands");
        _dataSync.AddToQueue(brand.TokenSource, "AllBrands");
        var apiResult = ((await _dataSync.Get(brand, back: false))).Result;
        // Drops null or empty names, removes duplicates and sorts with the default string
        // comparer. Example: ["B", "", "A", "B"] gives ["A", "B"]. A null result gives an empty
        // list.
        return apiResult?.Where(brand => !string.IsNullOrEmpty(brand))?.Distinct()?.OrderBy(brand => brand)?.ToList() ?? new List<string>();
    }

    // Se obtiene de servicio las categorias
    public async Task<List<CategoriesModel>> GetApiAllCategoryAsync()
    {
        // Unlike the other category requests this one uses LocalBeforeApi, with a 10-second cache
        // and the CancelPreviousAndGet strategy.
        var catalog = new DataModel<List<CategoriesModel>>()
        {
            RequestType = RequestTypes.Http,
            Uri = $"api/Catalog/AllCategories/{_BusinessSettings.BusinessId}/{_BusinessSettings.Language}",
            SourceType = SourceType.LocalBeforeApi,
            CompressData = true,
            LocalStorageName = "AllCategories",
            CacheStrategy = CacheStrategy.CancelPreviousAndGet,
            CacheDuration = TimeSpan.FromSeconds(10) // La validaci칩n se realiza en el cancel queue
        };

        var _api = await _dataSync.Get(catalog, back: false);
        // A null response or result gives an empty list, never null.
        return _api?.Result ?? new List<CategoriesModel>();
    }

    public void CategoryTreeWithEvent(string catalog, string categoryCode, bool buildComplete = false, bool saveInLocalStorage = true)
    {
        // The tree arrives only through OnTreeCategoryReady. Online, both AsyncSuccess and
        // DataResult are wired to BuildTreeCategory, so subscribers get the event from whichever
        // of them the sync service invokes.
        if (_monitorStatusNetwork.Online)
        {
            var catalogTree = GetTreeCategoryDataSync(catalog, categoryCode, saveInLocalStorage, true);
            catalogTree.AsyncSuccess = result => BuildTreeCategory(result ?? new List<TreeCategoryModel>(), categoryCode);
            // Replaces the Count > 0 check set in GetTreeCategoryDataSync: an empty non-null tree
            // is saved when saveInLocalStorage is true.
            catalogTree.OnBeforeSaveInLocalStorage = data => Task.FromResult(saveInLocalStorage && data != null);
            catalogTree.DataResult = data => BuildTreeCategory(data?.Result ?? new List<TreeCategoryModel>(), categoryCode);
            catalogTree.AsyncError = DataSync_AsyncError;
            _dataSync.CancelQueue("CategoryTree");
            _dataSync.AddToQueue(catalogTree.TokenSource, "CategoryTree");
            // Not awaited; the method returns before the request completes.
            _dataSync.Get(catalogTree, back: false).RunAsync();
        }
        else
        {
            // Not awaited either, so the method returns before OnTreeCategoryReady is raised.
            GetTreeCategoryInLocalStorage(catalog, categoryCode, buildComplete);
        }
    }

    public async Task<List<TreeCategoryModel>> GetCategoryTreesAsync(string catalog, string categoryCode, bool saveInLocalStorage = true)
    {
        var _api = await _dataSync.Get(GetTreeCategoryDataSync(catalog, categoryCode, saveInLocalStorage), back: false);
        return _api?.Result;
    }
    public async Task<List<TreeCategoryModel>> GetCategoryTreesAsync(string categoryCode)
    {
        // The single code is sent in the catalog position of the URL, with an empty category code
        // and no local save.
        var _api = await _dataSync.Get(GetTreeCategoryDataSync(categoryCode, string.Empty, false), back: false);
        return _api?.Result;
    }

    public async Task<List<TreeCategoryModel>> GetCategoryTreesAsync(string catalog, string categoryCode, bool saveInLocalStorage = true, bool isCatalog = true)
    {
        var _api = await _dataSync.Get(GetTreeCategoryDataSync(catalog, categoryCode, saveInLocalStorage, isCatalog), back: false);
        return _api?.Result;
    }

    public async Task<List<TreeCategoryModel>> GetCategoryTreesAsync(string categoryCode, bool isCatalog = true)
    {
        // The code again goes in the catalog position; only isCatalog is added to the URL.
        var _api = await _dataSync.Get(GetTreeCategoryDataSync(categoryCode, string.Empty, false, isCatalog), back: false);
        return _api?.Result;
    }

    private DataModel<List<TreeCategoryModel>> GetTreeCategoryDataSync(string catalog, string categoryCode, bool saveInLocalStorage, bool isCatalog = true)
    {
        // Without a business id an empty DataModel with no Uri is returned.
        if (string.IsNullOrEmpty(_BusinessSettings.BusinessId)) return new DataModel<List<TreeCategoryModel>>();
        // Example: business "b1", language "es", catalog "Catalog" and isCatalog true give
        // api/Catalog/Categories/Tree/b1/es/Catalog/True, since bool formats as "True". The data
        // is stored under "CategoryTreeCatalog".
        return new DataModel<List<TreeCategoryModel>>()
        {
            RequestType = RequestTypes.Http,
            Uri = $"api/Catalog/Categories/Tree/{_BusinessSettings.BusinessId}/{_BusinessSettings.Language}/{catalog}/{isCatalog}",
            SourceType = _monitorStatusNetwork.Online ? SourceType.ApiBeforeLocal : SourceType.LocalStorage,
            OnBeforeSaveInLocalStorage = data => Task.FromResult(data?.Count > 0),
            LocalStorageName = $"CategoryTree{catalog}"
        };
    }

    private void BuildTreeCategory(List<TreeCategoryModel> treeCategoryModels, string categoryCode)
    {
        var result = treeCategoryModels;
        // With a category code, subscribers receive only that node's subcategories, or an empty
        // list if the code is not found.
        if (!string.IsNullOrEmpty(categoryCode))
        {
            result = SearchInTreeCategory(treeCategoryModels, categoryCode);
        }
        OnTreeCategoryReady?.Invoke(this, result);
    }

    public event EventHandler<List<TreeCategoryModel>> OnTreeCategoryReady;

    private List<TreeCategoryModel> SearchInTreeCategory(List<TreeCategoryModel> treeCategoryModels, string categoryCode)
    {
        // Depth-first search that returns the SubCategories of the first node whose code matches.
        // Example: tree A{B{C}} with code "B" returns [C]. A nested match with no children yields
        // an empty list, so the search moves on to later siblings.
        if (treeCategoryModels == null || treeCategoryModels?.Count == 0) return new List<TreeCategoryModel>();
        var tree = new List<TreeCategoryModel>();
        foreach (var category in treeCategoryModels)
        {
            if (category.CategoryCode == categoryCode) return category.SubCategories;
            tree = SearchInTreeCategory(category.SubCategories, categoryCode);
            if (tree.Count > 0) return tree;
        }
        return tree;
    }

    private List<TreeCategoryModel> BuildTree(List<CategoriesModel> categories, string parent)
    {
        var treeCategories = new List<TreeCategoryModel>();
        // A category's children are the categories whose ParentCategory equals its code. Example:
        // A (parent "") and B (parent "A") with parent "" build [A{B}]. Every level rescans the
        // whole list.
        categories.Where(category => category.ParentCategory == parent).ToList().ForEach(category =>
        {
            treeCategories.Add(category.ToTreeCategory(BuildTree(categories, category.CategoryCode)));
        });
        return treeCategories;
    }
    public TreeCategoryModel GetCategoryAndParent(List<TreeCategoryModel> tree, string categoryCode)
    {
        // Returns null for an empty tree or when the code is not found; top-level nodes get a null
        // Parent.
        if (tree == null || tree.Count == 0) return null;
        return FinCategory(tree, categoryCode, null);
    }

    private TreeCategoryModel FinCategory(List<TreeCategoryModel> tree, string categoryCode, TreeCategoryModel parent)
    {
        if (tree == null || tree.Count == 0) return null;
        // The Find predicate sets Parent on every node it visits, up to and including the match.
        // The returned node's Parent chain can therefore be walked upward.
        var category = tree.Find(c => { c.Parent = parent; return c.CategoryCode == categoryCode; });
        if (category != null) return category;
        foreach (var c in tree)
        {
            var found = FinCategory(c.SubCategories, categoryCode, c);
            if (found != null) return found;
        }
        return null;
    }

    public async Task GetTreeCategoryInLocalStorage(string catalog, string categoryCode,bool buildComplete)
    {
        // A stored tree is preferred and filtered through BuildTreeCategory. Otherwise a tree is
        // built from the flat category list, rooted at the catalog when buildComplete is true and
        // at categoryCode when it is false.
        var _treeCategories = await _localStorageCatalog.GetTreeCategories();
        if (_treeCategories?.Count > 0)
        {
            BuildTreeCategory(_treeCategories, categoryCode);
            return;
        }

        var _categories = await _localStorageCatalog.GetCategories();
        var _build_treeCategories = BuildTree(_categories ?? new List<CategoriesModel>(), buildComplete?catalog:categoryCode);

        OnTreeCategoryReady?.Invoke(this, _build_treeCategories);
    }

    public async Task<List<TreeCategoryModel>> GetTreeCategory(string categoryCode)
    {
        var categories = await _localStorageCatalog.GetCategories();
        // Builds from local storage only; the result holds the children of categoryCode, not the
        // category itself.
        var treeCategories = BuildTree(categories ?? new List<CategoriesModel>(), categoryCode);
        return treeCategories;
    }

    public List<TreeCategoryModel> BuildTreeCategories(List<CategoriesModel> categories, string categoryCode)
    {
        return BuildTree(categories ?? new List<CategoriesModel>(), categoryCode);
    }

    public async Task<CatalogModel> FindAsync(FilterCatalogDTO filter)
    {
        // Without a business id an empty catalog is returned. Offline, the filter runs against
        // local storage; online, the API result is both returned and raised through
        // OnCatalogFound.
        if (string.IsNullOrEmpty(_BusinessSettings.BusinessId)) return new CatalogModel();
        if (!_monitorStatusNetwork.Online)
        {
            return await GetLocalStorageCatalog(filter);
        }

        return (await _dataSync.Get<CatalogModel>(new DataModel<CatalogModel>()
        {
            RequestType = RequestTypes.HttpPost,
            SourceType = SourceType.Api,
            Uri = "api/Catalog/Products",
            PostContentParameters = filter,
            DataResult = (data) => OnCatalogFound?.Invoke(this, data?.Result),
            AsyncError = DataSync_AsyncError
        }, back: false))?.Result;
    }

    public event EventHandler<CatalogModel> OnCatalogFound;

    public async Task GetMostsSellers(string categoryCode)
    {
        if (_monitorStatusNetwork.Online)
        {
            // Fixed queue key, so a call for any category cancels the previous best-seller
            // request.
            string uniqueQueue =($"MostsSellers");
            var dataModel = new DataModel<List<ProductModel>>()
            {
                RequestType = RequestTypes.Http,
                SourceType = SourceType.Api,
                Uri = $"api/Catalog/MostSellers/{_BusinessSettings.BusinessId}/{categoryCode}/{_BusinessSettings.Language}",
                DataResult = async data =>
                {
                    // Products are marked against the wish list before subscribers are notified.
                    if (data?.Result?.Count > 0)
                    {
                        _locaStorageWishList.MarkWishProducts(data?.Result);
                    }
                    OnMostSellers?.Invoke(this, data?.Result);
                },
                AsyncError = DataSync_AsyncError
            };

            _dataSync.CancelQueue(uniqueQueue);
            _dataSync.AddToQueue(dataModel.TokenSource, uniqueQueue);
            _dataSync.Get(dataModel, back: false).RunAsync();
        }
        else
        {
            var result = await _localStorageCatalog.GetMostSellers(categoryCode);
            if (result?.Count > 0)
            {
                // Not awaited, so OnMostSellers may fire before the marking finishes.
                _locaStorageWishList.MarkWishProducts(result).RunAsync();
            }
            // Offline, a null storage result is raised as an empty list.
            OnMostSellers?.Invoke(this, result ?? new List<ProductModel>());
        }

    }

    public event EventHandler<List<ProductModel>> OnMostSellers;

    private Task<CatalogModel> GetLocalStorageCatalog(FilterCatalogDTO filter)
    {
        return _localStorageCatalog.Find(filter);
    }

    public event EventHandler<ICatalogFeed> OnPropertyChanged;

    public event EventHandler<List<TreeCategoryModel>> OnTreeCategorReady;
    #region "Events"
    private void MonitorStatusNetwork_OnNetworkStatusChanged(object sender, StatusTypes status)
    {
        // Only Online starts a build; Build's flag check prevents overlap with a pending one.
        if (status == StatusTypes.Online) Build();
    }

    private void DataSync_DataResult(DataResult<CatalogModel> result)
    {
        // Clears the flag so a later Build can restart the timer, then applies the data.
        BuildIsStart = false;
        UpdateProducts(result.Result);
    }

    private void DataSync_Success(CatalogModel catalog)
    {
        // Same handling as DataSync_DataResult, for the success callback.
        BuildIsStart = false;
        UpdateProducts(catalog);
    }

    private void DataSync_AsyncError(string message)
    {
    }
    #endregion

    #region "Product Functions"
    protected List<ProductModel> GetMostViewProducts()
    {
        // Top five by ViewsCount, highest first.
        return AllProducts.OrderByDescending(p => p.ViewsCount).Take(5).ToList();
    }

    protected async Task<List<ProductModel>> GetAllProductDeals()
    {
        // Online uses the API-only request below; offline uses the deals held in local storage.
        if (_monitorStatusNetwork.Online)
        {
            return await GetProductDeals();
        }

        return await _localStorageCatalog.GetAllProductDeals();
    }

    public async Task<List<ProductModel>> GetProductDeals()
    {
        var productModel = await _dataSync.Get(new DataModel<List<ProductModel>>()
        {
            RequestType = RequestTypes.Http,
            Uri = $"api/Catalog/ProductDeals/{_BusinessSettings.BusinessId}/{_BusinessSettings.Language}",
            SourceType = SourceType.Api
        }, back: false);

        // The result of an API-only request; nothing is read from local storage here.
        return productModel.Result;
    }

    protected List<ProductModel> GetNewProducts()
    {

        // The five most recent products by CreationDate.
        return AllProducts.OrderByDescending(p => p.CreationDate).Take(5).ToList();
    }

    protected List<ProductModel> GetProductsSold()
    {
        // Unlike its siblings, this one returns null rather than throwing when AllProducts is
        // null.
        return AllProducts?.OrderByDescending(p => p.ProductsSold)?.Take(5)?.ToList();
    }

    protected List<ProductModel> GetFeaturedProducts()
    {
        // The first five flagged products in list order, not ranked.
        return AllProducts.Where(p => p.ShowInFeatured).Take(5).ToList();
    }

    protected List<ProductModel> GetProductsWithDiscounts()
    {
        return AllProducts.Where(p => p.WithDiscount).Take(5).ToList();
    }

    private List<CategoriesModel> GetCategories()
    {
        if (CatalogModel?.Categories?.Count > 0)
        {
            foreach (var category in CatalogModel.Categories)
            {
                // Sets HasSubcategories on the catalog's own category objects by scanning for any
                // child; each category rescans the full list.
                category.HasSubcategories = CatalogModel.Categories.Any(c => c.ParentCategory == category.CategoryCode);
            }
        }

        return CatalogModel?.Categories?.ToList() ?? new List<CategoriesModel>();
    }

    private void UpdateProducts(CatalogModel catalog)
    {
        CatalogModel = catalog;
        // A null catalog or product list gives an empty AllProducts, so the Get*Products helpers
        // below it work on an empty list.
        AllProducts = catalog?.Products?.ToProductModel()?.ToList() ?? new List<ProductModel>();
        FeaturedProducts = GetFeaturedProducts();
        ProductWithDiscounts = GetProductsWithDiscounts();
        MostViewed = GetMostViewProducts();
        Categories = GetCategories();
        // Raised only after every list is refreshed, so handlers see one consistent state.
        OnPropertyChanged?.Invoke(this, this);
    }
    #endregion
    public void Dispose()
    {
        // Removes the constructor's network handler, so a return to Online no longer starts a
        // build.
        _monitorStatusNetwork.OnNetworkStatusChanged -= MonitorStatusNetwork_OnNetworkStatusChanged;
    }

    public event EventHandler ReadyCategoryDetail;
}

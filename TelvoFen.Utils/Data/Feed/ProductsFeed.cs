/*
 * Fetches product data for a storefront (carousels, discounts, category paths, selected products,
 * best sellers, user-related and most-viewed lists, reviews and single-product detail) by building
 * a DataModel request for each call and passing it to ISync.Get. Most methods pick a branch-office
 * route when ActiveServiceAndHasBranchOffice is set and a business-wide route otherwise. They also
 * switch to OnlyLocalStorage when the network monitor reports offline. Product detail and comment
 * posting return nothing and report through the OnResult and OnCommentAdded events instead. Detail
 * requests share the ProductCode property and the DataProductsInService template, and OnResult is
 * raised only from PrepareResult, after BuildCustomFields has regrouped the product's variants.
 */
using TelvoFen.Shared.Comparers;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Product;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data.LocalStorage;

namespace TelvoFen.Utils.Data.Feed
{
    public class ProductsFeed : IProductsFeed
    {
        private ISync _dataSync;
        private IInfoUser _infoUser;
        private IBranchOfficeSettings _branchOfficeSettings;
        private LocalStorageProduct _localStorageProduct;
        private IMonitorStatusNetwork _monitorStatusNetwork;
        private LocalStorageCatalog _localStorageCatalog;
        private IBusinessSettings _businessSettings;

        /// <summary>
        /// Template for product-detail requests. PrepareDataProductsInService rewrites its Uri and
        /// LocalStorageName for each detail call, and CreateDetailRequest copies those values and
        /// delegates to its save callback.
        /// </summary>
        public DataModel<ProductModel> DataProductsInService { get; set; }

        /// <summary>
        /// Raised from PrepareResult with the detail product after its custom fields are rebuilt;
        /// the argument can be null, for example when the DataResult carries no result.
        /// </summary>
        public event EventHandler<Shared.Models.ProductModel> OnResult;

        /// <summary>
        /// Raised with true only when the comment POST returns an HttpResult whose Success is true;
        /// a missing result or the request's error callback both give false.
        /// </summary>
        public event EventHandler<bool> OnCommentAdded;

        /// <summary>
        /// Code of the product last passed to GetDetailWithEvent. The URL builder, the offline
        /// lookup and the constructor's save callback read it when they run rather than capturing
        /// it, so each new detail call replaces the value they see.
        /// </summary>
        private string ProductCode { get; set; }

        public ProductsFeed(ISync dataSync
                            , IMonitorStatusNetwork monitorStatusNetwork
                            , LocalStorageCatalog localStorageCatalog
                            , LocalStorageProduct localStorageProduct
                            , LocaStorageWishList locaStorageWishList
                            , IBranchOfficeSettings branchOfficeSettings
                            , IBusinessSettings businessSettings
                            , IInfoUser infoUser)
        {
            _dataSync = dataSync;
            _localStorageProduct = localStorageProduct;
            _monitorStatusNetwork = monitorStatusNetwork;
            _localStorageCatalog = localStorageCatalog;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _branchOfficeSettings = branchOfficeSettings;

            DataProductsInService = new DataModel<ProductModel>
            {
                SourceType = SourceType.ServiceAndSave,
                OnBeforeSaveInLocalStorage = (ProductModel p) =>
                {
                    // A null product removes whatever is stored for the current ProductCode; the
                    // callback then returns false, since the final expression is p is not null.
                    if (p is null)
                        _localStorageProduct.RemoveProduct(ProductCode);

                    if (p is not null)
                        p.SaveInLocalStorageDate = DateTime.Now;

                    if (p is not null)
                        locaStorageWishList.MarkWishProduct(p);

                    // The null-conditional chain makes a null product or a null Related list
                    // compare as false, so only a non-empty related list is marked against the
                    // wish list.
                    if (p?.Related?.Count > 0)
                        locaStorageWishList.MarkWishProducts(p.Related);

                    return Task.FromResult(p is not null);
                },
                DataResult = DataProductsInService_Result,
                AsyncSuccess = DataProductsInService_AsyncSuccess,
                AsyncError = DataProductsInService_AsyncError
            };
        }



        public async Task<CarouselProductModel> GetCarouselProductsAsync(string carouselType, string includeCustomFields = "WITHOUTCUSTOMFIELDS", string includeCombos = "WITHOUTCOMBOS")
        {
            // The optional segments default to WITHOUTCUSTOMFIELDS and WITHOUTCOMBOS; the branch
            // route inserts the branch office id after BusinessId.
            var url = $"api/Products/GetCarouselProducts/{_businessSettings.BusinessId}/{_businessSettings.Language}/{carouselType}/{includeCustomFields}/{includeCombos}";
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                url = $"api/BranchOfficeProduct/GetCarouselProducts/{_businessSettings.BusinessId}/{_branchOfficeSettings?.BranchOffice?.BrachOfficeId}/{_businessSettings.Language}/{carouselType}/{includeCustomFields}/{includeCombos}";

            // Storage goes through OverrideSaveOnLocalStorage and OverrideGetOnLocalStorage, which
            // receive a key but ignore it. ValidateForGetApi returns true only when the response
            // is null or has New, Featured and Mostviewed all null.
            var data = await _dataSync.Get<CarouselProductModel>(new DataModel<CarouselProductModel>
            {
                Uri = url,
                RequestType = RequestTypes.GET,
                OverrideSaveOnLocalStorage = OverrideSaveOnLocalStorage,
                OverrideGetOnLocalStorage = OverrideGetOnLocalStorage,
                ValidateForGetApi = (CarouselProductModel data) => Task.FromResult(data?.New is null && data?.Featured is null && data?.Mostviewed is null),
                SourceType = _monitorStatusNetwork.Online ? SourceType.ServiceAndSave : SourceType.OnlyLocalStorage,
                LocalStorageName = "<-La lista de estos producto se guardan por seperado->"
            });

            return data.Result;
        }

        /// <summary>
        /// Per-category carousels keyed by string. The categories argument goes into the URL as
        /// given and also keys the local read and write.
        /// </summary>
        public async Task<Dictionary<string, List<ProductModel>>> GetCarouselBycategories(string categories)
        {
            // The get override discards its key and flags and reads by categories. Saving is
            // allowed only for a non-empty dictionary, because null > 0 is false, so a null or
            // empty response is not stored.
            var result = await _dataSync.Get<Dictionary<string, List<ProductModel>>>(new DataModel<Dictionary<string, List<ProductModel>>>
            {
                Uri = GetUrlRequest(categories),
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.ServiceAndSave : SourceType.OnlyLocalStorage,
                OverrideSaveOnLocalStorage = OverrideSaveCarouselOnLocalStorage,
                OverrideGetOnLocalStorage = (string k, bool p, bool c) => OverrideGetCarouselOnLocalStorage(categories),
                OnBeforeSaveInLocalStorage = (Dictionary<string, List<ProductModel>> data) => Task.FromResult(data?.Count > 0),
                LocalStorageName = "<-La lista de estos producto se guardan por seperado->"
            });

            return result.Result;
        }

        /// <summary>
        /// Both routes end with two fixed false segments; the branch route adds the branch office
        /// id after BusinessId.
        /// </summary>
        private string GetUrlRequest(string categories)
        {
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                return $"api/BranchOfficeProduct/CarouselByCategories/{_businessSettings.BusinessId}/{_branchOfficeSettings?.BranchOffice?.BrachOfficeId}/{_businessSettings.Language}/{categories}/false/false";

            return $"api/Products/CarouselByCategories/{_businessSettings.BusinessId}/{_businessSettings.Language}/{categories}/false/false";
        }

        private Task<Dictionary<string, List<ProductModel>>> OverrideGetCarouselOnLocalStorage(string categories)
        {
            return _localStorageProduct.GetCategoriesCarousel(categories);
        }

        /// <summary>
        /// Passes key, protect and compressData through unchanged; the save is started with
        /// RunAsync and not awaited here.
        /// </summary>
        private void OverrideSaveCarouselOnLocalStorage(string key, Dictionary<string, List<ProductModel>> carousels, bool protect, bool compressData)
        {
            _localStorageProduct.SaveCategoriesCarousel(key, carousels, protect, compressData).RunAsync();
        }

        /// <summary>
        /// Returns an empty list without any request when BusinessId is null or empty. The storage
        /// key combines top and sortBy, e.g. top 10 with DEFAULT gives ProductsOnOffer_10_DEFAULT.
        /// The save callback returns false when saveInStorage is false, even for non-null data.
        /// </summary>
        public async Task<List<ProductModel>> GetDiscountProductsAsync(int top, string sortBy = "DEFAULT", bool saveInStorage = true)
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId)) return [];

            var result = await _dataSync.Get<List<ProductModel>>(new DataModel<List<ProductModel>>
            {
                Uri = GetDiscountUrl(top, sortBy),
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.ServiceAndSave : SourceType.OnlyLocalStorage,
                LocalStorageName = $"ProductsOnOffer_{top}_{sortBy}",
                OnBeforeSaveInLocalStorage = (List<ProductModel> data) => Task.FromResult(saveInStorage && data is not null)
            });

            return result.Result;
        }

        private string GetDiscountUrl(int top, string sortBy)
        {


            // The branch route uses the Discounts endpoint; the business-wide route uses
            // ProductsOnOffer.
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                return $"api/BranchOfficeProduct/Discounts/{_businessSettings.BusinessId}/{_branchOfficeSettings?.BranchOffice?.BrachOfficeId}/{_businessSettings.Language}/{top}/{sortBy}";

            // The branch id is the last segment here. With no branch office, the null-conditional
            // yields null, which interpolates as an empty string and leaves a trailing slash.
            return $"api/Products/ProductsOnOffer/{_businessSettings.BusinessId}/{_businessSettings.Language}/{top}/{sortBy}/{_branchOfficeSettings?.BranchOffice?.BrachOfficeId}";

        }

        /// <summary>
        /// Uses ServiceAndSave without checking the network monitor and has no branch-office route,
        /// unlike most methods here. Results are stored under CategoryPath_ plus the product code.
        /// </summary>
        public async Task<List<CategoryPathModel>> GetCategoryPath(string productCode)
        {
            var result = await _dataSync.Get<List<CategoryPathModel>>(new DataModel<List<CategoryPathModel>>
            {
                Uri = $"api/Products/CategoryPath/{_businessSettings.BusinessId}/{_businessSettings.Language}/{productCode}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.ServiceAndSave,
                LocalStorageName = "CategoryPath_" + productCode
            });

            return result.Result;
        }

        /// <summary>
        /// Builds paths from the cached category detail instead of the service. Each row with a
        /// matching ProductCode becomes a CategoryPathModel with only CategoryCode set, and a null
        /// catalog gives an empty list.
        /// </summary>
        public async Task<List<CategoryPathModel>> GetCategoryPathOnLocalStorage(string productCode)
        {
            var result = await _localStorageCatalog.GetCategoryDetail();
            var list = result?.Where(c => c.ProductCode == productCode).Select(p => new CategoryPathModel { CategoryCode = p.CategoryCode }).ToList();

            list ??= [];

            return list;
        }

        /// <summary>
        /// Posts the codes as the body, and the branch id segment is empty when no branch office is
        /// set. Online mode here is LocalStorageAndService. The storage key joins the codes, e.g.
        /// [A1, B2] gives CarouselSelectedProducts_A1_B2, so the same codes in another order use
        /// another entry; string.Join throws on a null list.
        /// </summary>
        public async Task<List<ProductModel>> GetSelecteProductsAsync(List<string> productCodes)
        {
            var data = await _dataSync.Get<List<ProductModel>>(new DataModel<List<ProductModel>>
            {
                Uri = $"api/Products/SelectedProducts/{_businessSettings.BusinessId}/{_businessSettings.Language}/{_branchOfficeSettings.BranchOffice?.BrachOfficeId}",
                RequestType = RequestTypes.POST,
                PostContentParameters = productCodes,
                SourceType = _monitorStatusNetwork.Online ? SourceType.LocalStorageAndService : SourceType.OnlyLocalStorage,
                LocalStorageName = "CarouselSelectedProducts_" + string.Join("_", productCodes),
                OnBeforeSaveInLocalStorage = (List<ProductModel> data) => Task.FromResult(data is not null)
            });

            return data.Result;
        }

        /// <summary>
        /// Returns nothing; the product arrives through OnResult. ProductCode is set first because
        /// both branches read it.
        /// </summary>
        public void GetDetailWithEvent(string productCode)
        {
            ProductCode = productCode;

            if (_monitorStatusNetwork.Online)
            {
                // Must run before CreateDetailRequest, which copies the Uri and LocalStorageName
                // this sets on the template.
                PrepareDataProductsInService();
                // The request is started with RunAsync and not awaited here. The DataResult and
                // AsyncSuccess callbacks wired in CreateDetailRequest raise OnResult.
                _dataSync.Get<ProductModel>(CreateDetailRequest(productCode)).RunAsync();
            }
            else GetLocalStorageProduct();
        }

        /// <summary>
        /// Posts the comment with SourceType.Service and no storage name, adding BusinessId and the
        /// current user's Id to the view model fields. The outcome is reported only through
        /// OnCommentAdded.
        /// </summary>
        public void AddCommentWithEvent(CommentsViewModel commentsViewModel)
        {
            _dataSync.Get<HttpResult>(new DataModel<HttpResult>
            {
                Uri = "api/Products/addComment",
                SourceType = SourceType.Service,
                RequestType = RequestTypes.POST,
                PostContentParameters = new AddCommentDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    Comment = commentsViewModel.Comment,
                    NickName = commentsViewModel.NickName,
                    ProductCode = commentsViewModel.ProductCode,
                    Rating = commentsViewModel.Rating,
                    Resume = commentsViewModel.Resume,
                    UserId = _infoUser.Id,
                    VariableReviews = commentsViewModel.VariableReviews
                },
                DataResult = AddComment_Result,
                AsyncError = (string errorMessage) => OnCommentAdded?.Invoke(this, false)
            }).RunAsync();
        }

        /// <summary>
        /// Reads the stored detail and rebuilds its custom fields in place; a null product comes
        /// back as null, since BuildCustomFields skips it.
        /// </summary>
        public async Task<ProductModel> FindDetailInLocalDataAsync(string productCode)
        {
            var product = await _localStorageProduct.GetDetailAsync(productCode);

            BuildCustomFields(product);

            return product;
        }

        /// <summary>
        /// Keeps catalog entries whose code appears in productCodes, then converts them with
        /// ToProductModel; Contains scans the code list once per product.
        /// </summary>
        private List<ProductModel> FilterByProductCode(List<ProductCatalogModel> products, List<string> productCodes)
        {
            return products.Where(product => productCodes.Contains(product.ProductCode)).ToProductModel().ToList();
        }

        /// <summary>
        /// Reads the single carousel slot in LocalStorageProduct; key, protect and compressData are
        /// ignored.
        /// </summary>
        private Task<CarouselProductModel> OverrideGetOnLocalStorage(string key, bool protect, bool compressData)
        {
            return _localStorageProduct.GetCarouselProducts();
        }

        /// <summary>
        /// Writes data to the same carousel slot, ignoring the key and flags; the save is started
        /// with RunAsync and not awaited.
        /// </summary>
        private void OverrideSaveOnLocalStorage(string key, CarouselProductModel data, bool protect, bool compressData)
        {
            _localStorageProduct.SaveCarouselProducts(data).RunAsync();
        }

        /// <summary>
        /// Offline branch of GetDetailWithEvent: it loads by the shared ProductCode and hands the
        /// product, possibly null, to PrepareResult.
        /// </summary>
        private async Task GetLocalStorageProduct()
        {
            var product = await FindDetailInLocalDataAsync(ProductCode);
            PrepareResult(product);
        }

        /// <summary>
        /// Single exit for detail results: OnResult is raised only here, after the custom fields
        /// are rebuilt.
        /// </summary>
        private void PrepareResult(ProductModel product)
        {
            BuildCustomFields(product);
            OnResult?.Invoke(this, product);
        }

        /// <summary>
        /// Replaces product.CustomFields so each variant name keeps only the options compatible
        /// with the product's choices for earlier names, and fills CurrentValues with the product's
        /// own values. Null products are left alone. An exception is written to the console and
        /// leaves CustomFields unreplaced, though CurrentValues may already be set.
        /// </summary>
        private void BuildCustomFields(ProductModel product)
        {
            // groups maps each ProductCode to its fields. customValues collects the current
            // product's values for variant names already processed, and values accumulates the
            // result.
            Dictionary<string, List<ProductCustomFieldsVariantModel>> groups = [];
            List<string> customValues = [];
            List<ProductCustomFieldsVariantModel> values = [];

            if (product is not null)
            {
                try
                {
                    product.CurrentValues = [];

                    // Takes values only from fields whose ProductCode equals the product's own.
                    // Example used below: product P with fields (P,Color,Red), (P,Size,M),
                    // (Q,Color,Blue), (Q,Size,L) gives CurrentValues Red and M.
                    product.CurrentValues.AddRange(product.CustomFields.Where(w => w.ProductCode == product.ProductCode).Select(s => s.CustomValue));

                    product.CustomFields.ToList().ForEach(_fields =>
                    {
                        if (!groups.ContainsKey(_fields.ProductCode))
                        {
                            groups.Add(_fields.ProductCode, [_fields]);
                        }
                        else groups[_fields.ProductCode].Add(_fields);
                    });

                    // Variant names are processed in first-seen order, and each pass reads
                    // customValues filled by earlier passes, so that order decides the filtering.
                    // In the example Color runs first, then Size.
                    foreach (var variant in product.CustomFields.Select(x => x.CustomName).Distinct().ToList())
                    {
                        List<ProductCustomFieldsVariantModel> variantGrouped = [];

                        foreach (var g in groups.Keys)
                        {
                            groups[g].ToList().ForEach(g =>
                            {
                                // With no earlier values, every code adds its fields for this
                                // variant once per field in its group, and the repeats are removed
                                // later. For Color this adds P's Red twice and Q's Blue twice.
                                if (customValues.Count > 0)
                                {
                                    // A field g admits its code when its value is the single
                                    // earlier value, or when g has the current variant name and
                                    // more than one of that code's fields carry an earlier value.
                                    // For Size with customValues [Red]: P's Red field passes the
                                    // first test and adds M; Q's fields pass neither test, so L is
                                    // dropped.
                                    var valido = (customValues.Any(x => x == g.CustomValue) && customValues.Count <= 1) || product.CustomFields.Where(j => j.ProductCode.Equals(g.ProductCode)
                                                                                                                                                            && g.CustomName.Equals(variant)
                                                                                                                                                            && customValues.Contains(j.CustomValue)).ToList().Count > 1;

                                    if (valido)
                                        variantGrouped.AddRange(product.CustomFields.Where(j => j.ProductCode.Equals(g.ProductCode) && j.CustomName.Equals(variant)).ToList());
                                }
                                else
                                    variantGrouped.AddRange(product.CustomFields.Where(j => j.ProductCode.Equals(g.ProductCode) && j.CustomName.Equals(variant)).ToList());

                            });
                        }

                        // Records the current product's values for this variant so later passes
                        // filter against them; after Color, customValues is [Red].
                        customValues.AddRange(variantGrouped.Where(x => x.ProductCode.Equals(product.ProductCode) && x.CustomName.Equals(variant)).Select(x => x.CustomValue).Distinct());

                        // Drops fields of other names and removes repeats using
                        // CustomFieldsValueComparer's equality, such as the duplicate copies added
                        // in the loop above.
                        variantGrouped = variantGrouped.Where(x => x.CustomName.Equals(variant)).Distinct(new CustomFieldsValueComparer()).ToList();

                        if (variantGrouped is not null && variantGrouped.Count > 0)
                            values.AddRange(variantGrouped);
                    }

                    // Assigned only after every variant is processed; in the example the result is
                    // Red and Blue for Color and M for Size.
                    product.CustomFields = values;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ERROR PREPARANDO VARIANTES: " + ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds the detail URL for the shared ProductCode. The branch route puts the code first
        /// and dereferences BranchOffice directly, while the business route puts it after
        /// BusinessId. The storage name, e.g. Product-A1, is set on the template too.
        /// </summary>
        private void PrepareDataProductsInService()
        {
            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                DataProductsInService.Uri = $"api/BranchOfficeProduct/{ProductCode}/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{_businessSettings.Language}";
            else
                DataProductsInService.Uri = $"api/Products/detail/{_businessSettings.BusinessId}/{ProductCode}/{_businessSettings.Language}";

            DataProductsInService.LocalStorageName = $"Product-{ProductCode}";
        }

        /// <summary>
        /// Copies the template's source mode, URL and storage name into a new request and captures
        /// productCode. A null response removes the stored product for that code and returns false.
        /// A non-null one goes to the template's callback, which stamps SaveInLocalStorageDate and
        /// marks wish list entries.
        /// </summary>
        private DataModel<ProductModel> CreateDetailRequest(string productCode)
        {
            return new DataModel<ProductModel>
            {
                SourceType = DataProductsInService.SourceType,
                Uri = DataProductsInService.Uri,
                LocalStorageName = DataProductsInService.LocalStorageName,
                OnBeforeSaveInLocalStorage = (ProductModel p) =>
                {
                    if (p is null)
                    {
                        _localStorageProduct.RemoveProduct(productCode);
                        return Task.FromResult(false);
                    }

                    return DataProductsInService.OnBeforeSaveInLocalStorage(p);
                },
                DataResult = DataProductsInService_Result,
                AsyncSuccess = DataProductsInService_AsyncSuccess,
                AsyncError = DataProductsInService_AsyncError
            };
        }

        /// <summary>
        /// Both completion callbacks feed PrepareResult, so OnResult can be raised from either one;
        /// errors are only written to the console and raise no event.
        /// </summary>
        private void DataProductsInService_Result(DataResult<ProductModel> data)
        {
            PrepareResult(data?.Result);
        }

        private void DataProductsInService_AsyncSuccess(ProductModel product)
        {
            PrepareResult(product);
        }

        private void DataProductsInService_AsyncError(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// itemCount travels as a MOSTSELLERS:n segment, e.g. 8 gives MOSTSELLERS:8. The storage
        /// key carries only the category and count, e.g. MostSellerProducts-C1-8.
        /// </summary>
        public async Task<List<ProductModel>> GetMostSellerProducts(int itemCount, string categoryCode)
        {

            var url = $"api/Products/StatusProductsByCategoryCode/{_businessSettings.BusinessId}/{categoryCode}/{$"MOSTSELLERS:{itemCount}" }/{_businessSettings.Language}";

            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                url = $"api/BranchOfficeProduct/StatusProductsByCategoryCode/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{categoryCode}/{$"MOSTSELLERS:{itemCount}" }/{_businessSettings.Language}";

            var data = await _dataSync.Get<List<ProductModel>>(new DataModel<List<ProductModel>>
            {
                Uri = url,
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.LocalStorageAndService : SourceType.OnlyLocalStorage,
                LocalStorageName = $"MostSellerProducts-{categoryCode}-{itemCount}"
            });

            return data.Result;

        }

        /// <summary>
        /// The user Id, page size, page index, seed and keywords all go into the URL, and all but
        /// the user Id go into the storage key. For example, NAME, 20, 0, 10 with no keywords gives
        /// MostSellerProducts_RelatedProducts_NAME_20_0_10_ with a trailing underscore. Saving uses
        /// SaveConditionalPredicate, and a null result yields an empty list.
        /// </summary>
        public async Task<List<ProductModel>> GetMostSellerRelatedProductsByUser(string sortOrder, int pageSize, int pageIndex, int seed = 10, string keywords = null)
        {
            var url = $"api/Products/MostSellerRelatedProductsByUser/Paginated/{_businessSettings.BusinessId}/{_businessSettings.Language}/{sortOrder}/{_infoUser.Id}/{pageSize}/{pageIndex}/{seed}/{keywords}";

            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                url = $"api/BranchOfficeProduct/MostSellerRelatedProductsByUser/Paginated/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{_businessSettings.Language}/{sortOrder}/{_infoUser.Id}/{pageSize}/{pageIndex}/{seed}/{keywords}";

            var data = await _dataSync.Get<List<ProductModel>>(new DataModel<List<ProductModel>>
            {
                Uri = url,
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.ServiceAndSave : SourceType.OnlyLocalStorage,
                LocalStorageName = $"MostSellerProducts_RelatedProducts_{sortOrder}_{pageSize}_{pageIndex}_{seed}_{keywords}",
                SaveConditionalPredicate = (List<ProductModel> data) => data is not null
            });

            return data?.Result ?? [];
        }

        /// <summary>
        /// Same shape as the method above with the most-viewed endpoints and a MostViewedProducts_
        /// storage prefix; null keywords leave an empty last URL segment.
        /// </summary>
        public async Task<List<ProductModel>> GetRelationalProductsByMostViewedProducts(string sortOrder, int pageSize, int pageIndex, int seed = 10, string keywords = null)
        {

            var url = $"api/Products/RelationalProductsByMostViewedProducts/{_businessSettings.BusinessId}/{_businessSettings.Language}/{sortOrder}/{_infoUser.Id}/{pageSize}/{pageIndex}/{seed}/{keywords}";

            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                url = $"api/BranchOfficeProduct/RelationalProductsByMostViewedProducts/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{_businessSettings.Language}/{sortOrder}/{_infoUser.Id}/{pageSize}/{pageIndex}/{seed}/{keywords}";


            var data = await _dataSync.Get<List<ProductModel>>(new DataModel<List<ProductModel>>
            {
                Uri = url,
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.ServiceAndSave : SourceType.OnlyLocalStorage,
                LocalStorageName = $"MostViewedProducts_RelatedProducts_{sortOrder}_{pageSize}_{pageIndex}_{seed}_{keywords}",
                SaveConditionalPredicate = (List<ProductModel> data) => data is not null
            });

            return data?.Result ?? [];
        }

        /// <summary>
        /// Takes no sortOrder or seed. The storage key holds page size, page index and keywords,
        /// e.g. 20, 1 and no keywords give MostViewedProducts_Paginated_20_1_.
        /// </summary>
        public async Task<List<ProductModel>> GetMostViewedProductsByUser(int pageSize, int pageIndex, string keywords = null)
        {
            var url = $"api/Products/MostViewedProductsByUser/{_businessSettings.BusinessId}/{_businessSettings.Language}/{_infoUser.Id}/{pageSize}/{pageIndex}/{keywords}";

            if (_branchOfficeSettings.ActiveServiceAndHasBranchOffice)
                url = $"api/BranchOfficeProduct/MostViewedProductsByUser/{_businessSettings.BusinessId}/{_branchOfficeSettings.BranchOffice.BrachOfficeId}/{_businessSettings.Language}/{_infoUser.Id}/{pageSize}/{pageIndex}/{keywords}";

            var data = await _dataSync.Get<List<ProductModel>>(new DataModel<List<ProductModel>>
            {
                Uri = url,
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.ServiceAndSave : SourceType.OnlyLocalStorage,
                LocalStorageName = $"MostViewedProducts_Paginated_{pageSize}_{pageIndex}_{keywords}",
                SaveConditionalPredicate = (List<ProductModel> data) => data is not null
            });

            return data?.Result ?? [];
        }

        /// <summary>
        /// Reviews use a business-wide route with no branch-office variant. The save predicate
        /// rejects null and empty lists, and a null result returns an empty list.
        /// </summary>
        public async Task<List<ReviewsModel>> GetProductReviews(string productCode)
        {
            var data = await _dataSync.Get<List<ReviewsModel>>(new DataModel<List<ReviewsModel>>
            {
                Uri = $"api/Products/Reviews/{_businessSettings.BusinessId}/{_businessSettings.Language}/{productCode}",
                RequestType = RequestTypes.GET,
                SourceType = _monitorStatusNetwork.Online ? SourceType.LocalStorageAndService : SourceType.OnlyLocalStorage,
                LocalStorageName = "ProductReviews_" + productCode,
                SaveConditionalPredicate = (List<ReviewsModel> data) => data?.Count > 0
            });


            return data?.Result ?? [];
        }


        /// <summary>
        /// DataResult callback for AddCommentWithEvent; a null anywhere along data, Result or
        /// Success reports false.
        /// </summary>
        private void AddComment_Result(DataResult<HttpResult> data)
        {
            OnCommentAdded?.Invoke(this, data?.Result?.Success ?? false);
        }
    }
}

/*
 * Renders one category's product listing and keeps it in step with the route parameters, which
 * carry the catalog, category, brand list, price range, rating and page. Once the page is ready,
 * it fetches server time and the category list and then reloads products. Each reload clears the
 * infinite scroller, sets up the shared ProductCategoryModel, rebuilds the sub-category shortcuts,
 * and fetches the category name and banners. The scroller then pulls pages through GetItems, which
 * builds a server filter from the route values, the sort order and the keywords. Brand toggles,
 * keyword searches and Enter presses all clear the scroller so that it requests pages again with
 * the new state.
 */
#pragma warning disable 1591

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.Carousel;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Utils;
using Microsoft.JSInterop;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Gallery;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Models;
using SharedUI.Shared.Controls;
using System.Dynamic;
using System.Linq;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using TelvoFen.Utils;
using Microsoft.AspNetCore.Components.Web;

namespace SharedUI.Pages.Catalog
{
    /// <summary>
    /// All seven segments are required. SelectedBrands is either ALLBRANDS or brand codes joined by
    /// underscores, and From and To are the price range sent as PriceStart and PriceEnd.
    /// </summary>
    [Route("/Catalog/Category/{Catalog}/{Category}/{SelectedBrands}/{From:decimal}/{To:decimal}/{Rating:decimal}/{PageIndex:int}")]
    public class ProductsCategories : BaseComponentRenderer, IDisposable
    {
        #region Inject
        [Inject] private NavigationManager _navigatorManager { get; set; }
        [Inject] private IApplication _application { get; set; }
        [Inject] private ILocalizationService _localizationService { get; set; }
        [Inject] private IGalleryFeed _galleryFeed { get; set; }
        [Inject] private IWishList WishList { get; set; }
        [Inject] private IBranchOfficeSettings _branchOfficeService { get; set; }
        [Inject] private IBusinessFeed businessFeed { get; set; }
        [Inject] private IDeviceInfo DeviceInfo { get; set; }
        [Inject] private IBusinessSettings BusinessSettings { get; set; }
        [Inject] private IProductsFeed _productFeed { get; set; }

        [Inject] private ICatalogFeed CatalogFeed { get; set; }
        #endregion

        #region Parameters
        [Parameter] public string Catalog { get; set; }
        [Parameter] public string Category { get; set; }
        [Parameter] public string SelectedBrands { get; set; }
        [Parameter] public decimal From { get; set; }
        [Parameter] public decimal To { get; set; }
        [Parameter] public decimal Rating { get; set; }
        [Parameter] public int PageIndex { get; set; }
        #endregion

        /// <summary>
        /// Manejador de categorías
        /// </summary>
        #region Category handlers
        public SectionCategory SectionCategory { get; set; }

        /// <summary>
        /// Captured by the component reference in BuildRenderTree; it stays null until the scroller
        /// has rendered once, so every Clear call on it is null-conditional.
        /// </summary>
        private InfiniteScrolling<ProductModel> InfiniteScrolling { get; set; }

        /// <summary>
        /// Filled from the first catalog response only; while it is empty, GetItems keeps asking
        /// the server to include most-viewed products.
        /// </summary>
        private List<ProductModel> MostViewedProducts { get; set; }

        private List<ProductModel> SearcProducts { get; set; }

        /// <summary>
        /// Set only by CatalogFeed_OnTreeCategoryReady; while it is empty, SetTreeCategory requests
        /// the tree instead of building shortcuts.
        /// </summary>
        private List<TreeCategoryModel> CategoryTree { get; set; }

        /// <summary>
        /// Parent and SubCategories are the small-screen shortcut data from CreateBadgeCategories
        /// and keep their last values on wider screens.
        /// </summary>
        private TreeCategoryModel Parent { get; set; }

        private List<TreeCategoryModel> SubCategories { get; set; }

        /// <summary>
        /// Created once by InitCatalogModel and kept across navigations; GetItems returns nothing
        /// while it is null, and it holds the sort order, brand list and last catalog response.
        /// </summary>
        private ProductCategoryModel ProductCategoryModel { get; set; }

        public List<TreeCategoryModel> AllCategories { get; set; }


        private bool SortByBrand = false;

        /// <summary>
        /// Passed to every ProductCard and fetched once per ready cycle, before the first products
        /// load.
        /// </summary>
        private DateTime ServerTime { get; set; }

        /// <summary>
        /// Búsqueda de productos por palabras claves.
        /// </summary>
        public string Keywords { get; set; }

        public string CategoryName { get; set; }

        public string ClassShowPanelCategory { get; set; }

        public bool ShowPanel { get; set; } = false;

        public bool OpenDropdown { get; set; } = false;

        public bool FilterDropdown { get; set; } = false;

        public bool SortByDefault { get; set; } = true;

        public bool SortByName { get; set; } = false;

        public bool SortByPrice { get; set; } = false;

        public bool SortByPriceRange { get; set; } = false;

        public bool HasCategories { get; set; } = false;

        /// <summary>
        /// True only when the gallery status is on and at least one banner image exists; it decides
        /// whether BuildRenderTree emits the carousel section.
        /// </summary>
        private bool CategoryBannerIsActivate { get; set; } = false;


        /// <summary>
        /// List to show Banners into category
        /// </summary>
        public List<GalleryFileModel> CategoryBannerList { get; set; }


        #endregion

        /// <summary>
        /// Subscribes to resize and category-tree events before any data loads, so a tree requested
        /// later by SetTreeCategory is always received.
        /// </summary>
        protected override Task InitializedAsync()
        {

            DeviceInfo.OnScreenResize += DeviceInfo_OnScreenResize;

            CatalogFeed.OnTreeCategoryReady += CatalogFeed_OnTreeCategoryReady;

            return Task.CompletedTask;
        }

        protected override async Task OnReadyPage()
        {
            // Server time, then categories, then products, in that order, so that cards get a
            // ServerTime value and the category tree call is already under way when products load;
            // the batch goes through TimerUtils with a half-second interval in Throttle mode.
            TimerUtils.InvokeSimple(TimeSpan.FromSeconds(0.5), async () =>
            {
                await InitializedPage();
                await GetCategories();
                await LoadProducts();
                
            }, "OnReadyPageCatalog", TimerUtils.ExecuteMode.Throttle);
        }
        protected async Task InitializedPage()
        {

            ServerTime = await businessFeed.GetServerTime();
        }

        /// <summary>
        /// Runs on every route change, including navigation from OnClickCategory.
        /// </summary>
        protected override async Task ParametersSetAsync()
        {
            await base.ParametersSetAsync();

            // Before the page is ready, loading is left to OnReadyPage, so the first load is not
            // duplicated here.
            if (!ReadyToLoad)
                return;

            // A new route always starts without a keyword filter, so GetItems goes back to 20-item
            // pages.
            Keywords = string.Empty;

            await LoadProducts();
        }

        public async Task LoadProducts()
        {
            // Handed to TimerUtils in Debounce mode with a half-second interval, so route changes
            // and the ready callback share one keyed load.
            TimerUtils.InvokeSimple(TimeSpan.FromSeconds(0.5), async () =>
            {
                // Resetear el formulario de carga
                Reset();

                // InitCatalogModel must run before the scroller asks for items, because GetItems
                // returns an empty list while ProductCategoryModel is null.
                InitCatalogModel();

                SetTreeCategory();

                await SetCategoryName();

                await GetCategoryBanner();

                // Wrapped in InvokeAsync because this code runs inside a timer callback rather
                // than a render event.
                await InvokeAsync(() =>
                {
                    StateHasChanged();
                });

            }, "LoadProductsCatalog", TimerUtils.ExecuteMode.Debounce);
        }



        /// <summary>
        /// Load Categorybanner + Status for Show or not Category banner
        /// </summary>
        /// <returns></returns>
        public async Task GetCategoryBanner()
        {
            CategoryBannerList = await _galleryFeed.GetGalleryByName(Category);
            bool categoryBannerStatus = await _galleryFeed.GetGalleryStatus(Category);
            // With status true but an empty list, the banner stays hidden.
            CategoryBannerIsActivate = categoryBannerStatus && CategoryBannerList.Count() > 0;
        }

        public void ShowDropdowns()
        {
            OpenDropdown = !OpenDropdown;
        }

        public void ShowFilterDropdown()
        {
            FilterDropdown = !FilterDropdown;
        }

        public void ShowPanelCategory()
        {
            ShowPanel = !ShowPanel;
            // The CSS class follows the new ShowPanel value: true gives show-panel and false gives
            // an empty class.
            ClassShowPanelCategory = ShowPanel ? "show-panel" : string.Empty;

            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        public void ClosePanelCategory()
        {
            ClassShowPanelCategory = string.Empty;

            ShowPanel = false;

            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        public async Task SetCategoryName()
        {
            // Verificar si la categoria tiene subcategorias

            var treeCategory = await CatalogFeed.GetTreeCategory(Category);

            // Null or empty trees both give false.
            HasCategories = treeCategory?.Count > 0;

            // Obtener desde el servidor para evitar retrasos

            var categoryModel = await CatalogFeed.GetCategory(Category);

            // The server name wins. Without one, the Catalog code falls back to its all-categories
            // label and any other code shows an empty heading.
            CategoryName = categoryModel?.CategoryName
                ?? (Category.Equals("Catalog") ? "Todas las categorías" : string.Empty);
        }

        private void OnInputKeywords(ChangeEventArgs e)
        {
            Keywords = (string)e.Value;
        }

        /// <summary>
        /// Every key press starts a search, and the throttle limits how often the scroller is
        /// cleared.
        /// </summary>
        private void KeyPress(KeyboardEventArgs e)
        {

            SearchByKeywords(this, EventArgs.Empty);
        }

        public void SearchByKeywords(object sender, EventArgs e)
        {
            // Clearing the scroller makes it call GetItems again, which reads the current Keywords
            // value for page size and filtering.
            TimerUtils.InvokeSimple(TimeSpan.FromSeconds(0.5), () =>
            {
                // Resetear el formulario de carga
                InfiniteScrolling?.Clear();
            }, "SearchProductsByKeywords", TimerUtils.ExecuteMode.Throttle);
        }

        /// <summary>
        /// A case-insensitive substring match on code, name, description, brand or tags; for
        /// example, keyword "ab" matches brand "XaBy". Null optional fields count as no match.
        /// </summary>
        private bool isValidSearch(ProductModel p)
        {
            return p.ProductCode.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase)
                || (p.ProductName?.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase) ?? false)
                || (p.ProductDescription?.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase) ?? false)
                || (p.Brand?.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase) ?? false)
                || (p.Tags?.Contains(Keywords.Trim(), StringComparison.InvariantCultureIgnoreCase) ?? false);
        }

        /// <summary>
        /// Only the first call has any effect. Later route changes keep the existing brand list,
        /// sort order and most-viewed products, while GetItems rebuilds its brand filter from
        /// SelectedBrands on every request.
        /// </summary>
        public async void InitCatalogModel()
        {
            if (ProductCategoryModel is not null) return;
            // Reset most views
            MostViewedProducts = new List<ProductModel>();

            ProductCategoryModel = new ProductCategoryModel();

            // Init brands
     
            ProductCategoryModel.Brands = new List<string>();

            // ALLBRANDS (any case) gives an empty list, meaning no brand filter; "A_B_A" gives
            // ["A","B"] because Distinct drops the repeat.
            ProductCategoryModel.Brands = !SelectedBrands.Equals("ALLBRANDS", StringComparison.InvariantCultureIgnoreCase)
                    ? SelectedBrands.Split('_').Distinct().ToList() : new List<string>();

        }

        /// <summary>
        /// Works like a radio group, with exactly one flag true for NAME, PRICE or DEFAULT; any
        /// other code leaves all three false but still stores it as OrderBy.
        /// </summary>
        public void CheckboxToRadio(string order)
        {
            ProductCategoryModel.OrderBy = order;

            SortByName = order == "NAME";
            SortByPrice = order == "PRICE";
            SortByDefault = order == "DEFAULT";

           
            StateHasChanged();
        }

        public void SortByPriceRangeValidate()
        {
            // When the price-range option is off, both bounds go to zero before they are sent as
            // PriceStart and PriceEnd.
            if (!SortByPriceRange)
            {
                From = 0;
                To = 0;
            }

        }


        #region Funciones de carga

        /// <summary>
        /// The items provider for the infinite scroller. It makes one server query per page, maps
        /// the catalog products to ProductModel and, when keywords are set, filters them on the
        /// client.
        /// </summary>
        private async Task<List<ProductModel>> GetItems(InfiniteScrollingItemsProviderRequest request)
        {
            // Requests that arrive before LoadProducts has built the model get an empty page.
            if (ProductCategoryModel is null)
            {
                return new List<ProductModel>();
            }

            // Categoria a buscar

            InitCatalogModel();

            var catalog = await CatalogFeed.FindAsync(new FilterCatalogDTO
            {
                Brands = !SelectedBrands.Equals("ALLBRANDS", StringComparison.InvariantCultureIgnoreCase)
                ? SelectedBrands.Split('_').Distinct().ToList() : new List<string>(),
                BusinessId = BusinessSettings.BusinessId,
                BranchOfficeId = _branchOfficeService.BranchOffice?.BrachOfficeId,
                Catalog = Catalog,
                CategoryCode = Category,
                OrderBy = $"{ProductCategoryModel.OrderBy}{(ProductCategoryModel.OrderBy == "DEFAULT" ? string.Empty : ProductCategoryModel.AscDec ? "-DESC" : string.Empty)}",
                GetProductsSold = false,
                IncludeAllCategories = false,
                IncludeAllVariantsNameValue = false,
                IncludeCombos = false,
                IncludeCommentTable = false,
                IncludeImageTable = true,
                IncludeMostViewProducts = !MostViewedProducts.Any(),
                IncludeSubCategories = true,
                IncludeTableCategoryDetails = false,
                IncludeVariants = true,
                IncludeVariantTable = false,
                MostViewedProductsTake = 7,
                MostViewedProductsIn = Category,
                OnlyCategoryBrands = true,
                Language = BusinessSettings.Language,
                PageIndex = request.PageIndex + 1,
                PageSize = string.IsNullOrEmpty(Keywords?.Trim()) ? 20 : 5000,
                PriceStart = From,
                PriceEnd = To,
                Rating = Rating,
                SkipBrands = false
            });

            // Añadir los más vistos
            if (!MostViewedProducts.Any())
            {
                // Only the first response that follows an empty list is copied, taking up to the 7
                // products requested by MostViewedProductsTake for the current category.
                foreach (var p in catalog?.MostViews ?? new List<ProductCatalogModel>())
                {
                    var product = new ProductModel
                    {
                        ProductCode = p.ProductCode,
                        Price = p.Price,
                        WithDiscount = p.WithDiscount,
                        DiscountValue = p.DiscountValue,
                        ResourceLink = p.FeaturedImage,
                        ProductName = p.ProductName,
                        InStock = p.InStock,
                    };

                    MostViewedProducts.Add(product);
                }
            }

            // Each page overwrites the stored response, so CatalogModel always holds the most
            // recent page, not the accumulated results.
            ProductCategoryModel.CatalogModel = catalog;

            await InvokeAsync(StateHasChanged);

            if (string.IsNullOrEmpty(Keywords?.Trim()))
            {
                return ProductCategoryModel?.CatalogModel?.Products?.Select(p => p.ToProductModel())?.ToList()
                    ?? new List<ProductModel>();
            }

            // With keywords, the items that fail isValidSearch are dropped from the fetched page.
            return ProductCategoryModel?.CatalogModel?.Products?.Select(p => p.ToProductModel())?.ToList()?
                .Where(p => isValidSearch(p)).ToList() ?? new List<ProductModel>();

     
        }

        public async Task GetCategories()
        {
            // The result replaces the whole list and is then re-rendered on the dispatcher.
            AllCategories = await CatalogFeed.GetCategoryTreesAsync(Category);

            await InvokeAsync(() =>
            {
                StateHasChanged();
            });

        }

        /// <summary>
        /// Reached after CategoryTreeWithEvent; InvokeAsync moves the update onto the renderer's
        /// dispatcher before the shortcuts are rebuilt and the page is re-rendered.
        /// </summary>
        private void CatalogFeed_OnTreeCategoryReady(object sender, List<TreeCategoryModel> tree)
        {
            InvokeAsync(() =>
            {
                CategoryTree = tree;

                CreateBadgeCategories();

                StateHasChanged();
            });

        }

        private void SetTreeCategory()
        {
            if ((CategoryTree?.Count ?? 0) == 0)
            {
                // The tree arrives asynchronously through OnTreeCategoryReady, so no shortcuts are
                // built on this path.
                CatalogFeed.CategoryTreeWithEvent(Catalog, string.Empty);
            }
            else
            {
                // Actualizar el árbol de categorias para
                // mostrar las sub categorias en pantallas
                // pequeñas
                CreateBadgeCategories();

            }
        }

        /// <summary>
        /// The early return below means that on wider screens Parent and SubCategories keep
        /// whatever values they last had.
        /// </summary>
        public void CreateBadgeCategories()
        {
            // El tamaño es menor a tablet
            // Se debe mostrar las subcategorias de la categoria
            // seleccionada y colocarlas como acceso directo.

            // Mostrar las categorias superior 
            // Mostrar la categoria seleccionada como principal.
            // Mostrar las subcategorias de la categoria seleccionada como badges

            if ((int)DeviceInfo.DisplaySize >= 576) return;


            // Buscar la categoria de forma recursiva.

            // Get tree
            var item = CatalogFeed.GetCategoryAndParent(CategoryTree, Category);

            // A category code that is not found leaves both values null, so no shortcuts are
            // shown.
            Parent = item?.Parent;
            SubCategories = item?.SubCategories;

        }

        #endregion


        /// <summary>
        /// Función que ayuda gestionar el cambio de tamaño.
        /// </summary>
        private void DeviceInfo_OnScreenResize(object sender, IDeviceInfo e)
        {
            // Only re-renders; the shortcut data is not recomputed when the size crosses the
            // threshold.
            StateHasChanged();
        }

        public void Dispose()
        {
            base.Dispose();
            DeviceInfo.OnScreenResize -= DeviceInfo_OnScreenResize;

            CatalogFeed.OnTreeCategoryReady -= CatalogFeed_OnTreeCategoryReady;
        }

        /// <summary>
        /// Checking adds the brand once and unchecking removes it. SelectedBrands is then rebuilt,
        /// for example from ["A","B"] to "A_B", or to ALLBRANDS when the list becomes empty.
        /// </summary>
        public void ToggleBrand(bool _checked, string brand)
        {
            if (_checked)
            {
                if (!ProductCategoryModel.Brands.Contains(brand))
                    ProductCategoryModel.Brands.Add(brand);
            }
            else
            {
                ProductCategoryModel.Brands.Remove(brand);
            }

            SelectedBrands = ProductCategoryModel.Brands.Count == 0 ? "ALLBRANDS" : string.Join("_", ProductCategoryModel.Brands);


            // Clearing makes the scroller call GetItems again, and its brand filter comes from the
            // new SelectedBrands.
            InfiniteScrolling?.Clear();
        }

        /// <summary>
        /// Emptying AllCategories and re-rendering before navigating shows the list as empty until
        /// GetCategories refills it. The new route resets brands, price range and rating to their
        /// defaults and sets the page to 1, and ParametersSetAsync then reloads.
        /// </summary>
        public async void OnClickCategory(CategoryTreeItemModel category)
        {
            HasCategories = category.SubCategories?.Count > 0;
            Category = category.CategoryCode;

            AllCategories = new List<TreeCategoryModel>();

            await InvokeAsync(StateHasChanged);
            _navigatorManager.NavigateTo($"/Catalog/Category/{category.Catalog}/{category.CategoryCode}/ALLBRANDS/0/0/0/1", forceLoad:false, false);
        }

        /// <summary>
        /// Toggles the brand and rewrites SelectedBrands the same way as ToggleBrand but does not
        /// clear the scroller, so the change only reaches the server on the next reload.
        /// </summary>
        public void OnClickBrand(string brand)
        {
            if (ProductCategoryModel.Brands.Contains(brand))
            ProductCategoryModel.Brands.Remove(brand);
            else
                ProductCategoryModel.Brands.Add(brand);


            SelectedBrands = ProductCategoryModel.Brands.Count == 0 ? "ALLBRANDS" : string.Join("_", ProductCategoryModel.Brands);
        }

        public void InsertWish(ProductCatalogModel product)
        {
            // Runs on the dispatcher so that the re-render after the flag change is allowed.
            InvokeAsync(async () =>
            {
                var change = await WishList.ToggleWish(product);

                // IsWish is flipped only when ToggleWish returns true; otherwise the local flag is
                // left as it was.
                product.IsWish = change ? !product.IsWish : product.IsWish;

                StateHasChanged();
            });
        }

        public void Filter(KeyboardEventArgs e)
        {
            // Only the main Enter key and the keypad Enter key start a reload.
            if (e.Code == "Enter" || e.Code == "NumpadEnter")
                Reset();
        }

        public void Reset()
        {
             // Does nothing until the scroller reference has been captured.
             InfiniteScrolling?.Clear();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders until the base component reports ready, which also keeps GetItems
            // from running too early.
            if (!ReadyToLoad)
                return;

            if (CategoryBannerIsActivate)
            {
                builder.OpenElement(0, "section");
                builder.AddAttribute(1, "class", "banners-slide-category");
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "container-fluid");
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "row");
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "col-12 p-0");
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "gallery-duplex");

                // The slides come from CategoryBannerList; an image without GalleryTitle falls
                // back to the business name for its alt text.
                builder.OpenComponent<Carousel<GalleryFileModel>>(10);
                builder.AddComponentParameter(11, "Items", CategoryBannerList);
                builder.AddComponentParameter(12, "Settings", CarouselDefaultSettings.BannerSlide);
                builder.AddComponentParameter(13, "DataId", "category-banner");
                builder.AddComponentParameter(14, "ItemTemplate", (RenderFragment<GalleryFileModel>)(slide => slideBuilder =>
                {
                    slideBuilder.OpenElement(15, "img");
                    slideBuilder.AddAttribute(16, "src", slide.GalleryFilesResource?.GetUrlImage());
                    slideBuilder.AddAttribute(17, "class", "img-fluid image");
                    slideBuilder.AddAttribute(18, "alt", slide.GalleryTitle ?? BusinessSettings.BusinessName);
                    slideBuilder.CloseElement();
                }));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "container-fluid container-lg my-4");

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "row");
            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "col-12 d-flex align-items-center justify-content-between gap-2");
            builder.AddMarkupContent(25, "<a href=\"/\" class=\"text-decoration-none text-reset\"><i class=\"ph ph-caret-left display-5 text-reset\"></i></a>");
            builder.OpenElement(26, "h1");
            builder.AddAttribute(27, "class", "text-end m-lg-0 m-sm-1");
            builder.OpenElement(28, "strong");
            builder.AddContent(29, CategoryName);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(31, "<div class=\"row my-4\"><hr></div>");

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "row");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "col-12 col-xl-12");

            // The scroller is created only after InitCatalogModel has run, and GetItems is bound
            // as its items provider.
            if (ProductCategoryModel != null)
            {
                builder.OpenElement(36, "section");
                builder.AddAttribute(37, "class", "grid-product-responsive");

                builder.OpenComponent<InfiniteScrolling<ProductModel>>(38);
                builder.AddComponentParameter(39, "ItemsProvider", (ItemsProviderRequestDelegate<ProductModel>)GetItems);
                builder.AddComponentParameter(40, "ItemTemplate", (RenderFragment<ProductModel>)(product => cardBuilder =>
                {
                    cardBuilder.OpenComponent<ProductCard>(41);
                    cardBuilder.AddComponentParameter(42, "Product", product);
                    // Every card gets the same ServerTime value, fetched in InitializedPage.
                    cardBuilder.AddComponentParameter(43, "ServerDate", ServerTime);
                    cardBuilder.CloseComponent();
                }));
                builder.AddComponentParameter(44, "LoadingTemplate", (RenderFragment)(loadingBuilder =>
                {
                    loadingBuilder.AddMarkupContent(45, "<div class=\"loading-container\">Cargando...</div>");
                }));
                // The captured reference is what Reset, ToggleBrand and SearchByKeywords clear to
                // force new page requests.
                builder.AddComponentReferenceCapture(46, value => InfiniteScrolling = (InfiniteScrolling<ProductModel>)value);
                builder.CloseComponent();

                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

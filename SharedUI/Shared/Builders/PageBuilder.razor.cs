/*
 * Turns a list of page component models into a tree of view models and feeds each component its
 * data through a messaging center, keyed by component Id, carousel type, menu name or product
 * code. Initialization resets the working lists and fetches the server time. Once that time is
 * known, the tree is built and a render is forced. A delayed load then walks the tree to record
 * the keys components listen on (Messages) and the requests to make, and fires product, carousel,
 * menu and category requests; most callbacks send only to recorded keys. The page script can call
 * softRefresh to reload, and Rebuild resets everything and builds from a new component list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TelvoFen.Components.ViewModels;
using TelvoFen.Components.Models.Component;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Carousel;
using TelvoFen.Shared.Models.Category;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Header;
using TelvoFen.Shared.Services.Subscription;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Utils;
using TelvoFen.Shared.Factory;
using TelvoFen.Components.Utils;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Shared;
using TelvoFen.Shared.Models.Menu;
using SharedUI.Shared.Controls.Dialog;
using StringExtensions = TelvoFen.Shared.Extensions.StringExtensions;
using ProductModel = TelvoFen.Shared.Models.ProductModel;
using ProductItemModel = TelvoFen.Components.Models.Product.ProductModel;
using CategoriesModel = TelvoFen.Shared.Models.CategoriesModel;
using CategoryItemModel = TelvoFen.Components.Models.Category.CategoriesModel;

namespace SharedUI.Shared.Builders
{
    public partial class PageBuilder : IDisposable
    {
        [Inject]
        public IInfoUser _infoUser { get; set; }

        [Inject]
        public ICatalogFeed _catalog { get; set; }

        [Inject]
        public IBusinessFeed _businessFeed { get; set; }

        [Inject]
        public IProductsFeed _productsFeed { get; set; }

        [Inject]
        public IWishList _wishList { get; set; }

        [Inject]
        public IWishListFeed _wishListFeed { get; set; }

        [Inject]
        public IBusinessSettings _businessSettings { get; set; }

        [Inject]
        public IMessagingCenter _messagingCenter { get; set; }

        [Inject]
        public IJSRuntime _jsRuntime { get; set; }

        [Inject]
        public IMyServiceFactory _myServiceFactory { get; set; }

        [Inject]
        private IStartup _startup { get; set; }

        [Inject]
        private IPagesFeed _pagesFeed { get; set; }

        [Inject]
        public IRuntimeApp _runtimeApp { get; set; }

        [Inject]
        public IMenuFeed _menuFeed { get; set; }

        /// <summary>
        /// Source models for the page; read only while PropertyComponents is still empty, and
        /// replaced by a copy when Rebuild runs.
        /// </summary>
        [Parameter]
        public List<ComponentsModel> Components { get; set; }

        /// <summary>
        /// Chooses the delay before LoadData runs its requests: 0.1 seconds when true, 0.9 seconds
        /// otherwise.
        /// </summary>
        [Parameter]
        public bool RequestDataImmediately { get; set; }

        [CascadingParameter]
        public IComponentConfiguration Configurations { get; set; }

        [CascadingParameter]
        public DialogService DialogService { get; set; }

        [CascadingParameter]
        public IUser User { get; set; }

        /// <summary>
        /// Fixed carousels found in the last subscription pass; Parameters holds "Type:Count" for
        /// New, Featured and MostViewed, the raw pipe-separated codes for SelectedProducts, and
        /// stays null for other types such as Discounts.
        /// </summary>
        public List<CarouselParameters> CarouselParameters { get; set; }

        /// <summary>
        /// Dynamic carousels, whose Parameters is the child count as text, parsed back to an int
        /// when the request is made.
        /// </summary>
        public List<CarouselParameters> DynamicCarouselParameters { get; set; }

        /// <summary>
        /// One entry per category-like component visited, including headers and most-seller
        /// carousels; the Type of Property decides which loader uses the entry.
        /// </summary>
        public List<CategoryParameters> CategoryParameters { get; set; }

        /// <summary>
        /// Product card codes, one entry per distinct code; their products are sent with the
        /// product code itself as key.
        /// </summary>
        public List<ProductsParameters> ProductsParameters { get; set; }

        /// <summary>
        /// Root view models of the built tree; while it is non-empty, BuildComponents does not
        /// rebuild it.
        /// </summary>
        public List<IComponentViewModel> PropertyComponents { get; set; } = new List<IComponentViewModel>();

        /// <summary>
        /// Key handed to the timer by LoadData; starts as a random GUID and is replaced by whatever
        /// InvokeSimple returns.
        /// </summary>
        public string LastRequestName { get; private set; } = Guid.NewGuid().ToString();

        /// <summary>
        /// Keys that at least one component in the tree listens on; most result callbacks check it
        /// before sending, so data for components not on the page is dropped.
        /// </summary>
        private List<string> Messages { get; set; }

        /// <summary>
        /// Menu names to fetch; unlike the other lists it is cleared only by InitializeFields, not
        /// by a resubscribe pass.
        /// </summary>
        private List<string> MenuNameSubscriptions { get; set; }

        /// <summary>
        /// Time reported by the business feed; it stays default until InitializeFields finishes,
        /// which holds OnParametersSetAsync back, and it is passed to every product mapping.
        /// </summary>
        private DateTime ServerTime { get; set; }

        /// <summary>
        /// Set to true only inside Refresh, around StateHasChanged, and set back to false right
        /// after.
        /// </summary>
        protected bool _ShouldRender { get; set; }

        /// <summary>
        /// Set once FillDataComponents has a non-empty tree; stops OnParametersSetAsync from
        /// building and loading again.
        /// </summary>
        protected bool LoadedComponents { get; set; } = false;

        #region Events

        /// <summary>
        /// Resets the working state and waits for the server time first, then hands the page script
        /// a reference to this instance so it can call softRefresh.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await InitializeFields();
            RegisterInteropEvents();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Reference given to the page script; kept so Dispose can release it.
        /// </summary>
        private DotNetObjectReference<PageBuilder> _objRef;

        private void RegisterInteropEvents()
        {
            // The returned task is not awaited; the reference is created and stored within the
            // same expression, before the script call starts.
            _jsRuntime.InvokeVoidAsync("previewComponent.registerPwaEditorEvents", _objRef = DotNetObjectReference.Create(this));
        }

        public void Dispose()
        {
            // Null-conditional because Dispose can run before OnInitializedAsync has created the
            // reference.
            _objRef?.Dispose();
        }

        /// <summary>
        /// Entry point for the page script; the reload is handed to the timer in debounce mode with
        /// a one-second delay and no request key.
        /// </summary>
        [JSInvokable("softRefresh")]
        public async Task SoftRefresh()
        {
            TimerUtils.InvokeSimple(
                TimeSpan.FromSeconds(1),
                async () =>
                {
                    // Language resources are cleared first, then the logo is refreshed, then data
                    // is requested again and a render is forced.
                    _startup.ClearResourceLanguage();
                    await RefreshBusinessData();
                    LoadData();
                    Refresh();
                },
                null,
                TimerUtils.ExecuteMode.Debounce);
        }

        private async Task RefreshBusinessData()
        {
            // The result may be null, in which case the current logo is kept.
            var previewBusiness = await _businessFeed.GetBasicData(_businessSettings.BusinessId, true, true);
            // Falls back from the fetched logo to the current one and finally to an empty string,
            // so the setting never becomes null here.
            _businessSettings.BusinessLogo = previewBusiness?.BusinessLogo ?? _businessSettings.BusinessLogo ?? string.Empty;
        }

        protected override async Task OnParametersSetAsync()
        {
            // A parent's render can set the parameters again while OnInitializedAsync still waits for the server time;
            // the data is loaded once it is known, by the call that follows OnInitializedAsync.
            if (!LoadedComponents && ServerTime != default)
            {
                // BuildComponents builds the tree only when it is empty, so this call and the one
                // inside FillDataComponents do not add items twice.
                if (BuildComponents())
                {
                    FillDataComponents();
                }
            }

            await base.OnParametersSetAsync();
        }

        private async Task InitializeFields()
        {
            // Clearing LoadedComponents and PropertyComponents lets the next BuildComponents
            // rebuild from Components.
            LoadedComponents = false;
            _ShouldRender = false;
            PropertyComponents = new List<IComponentViewModel>();
            CarouselParameters = new List<CarouselParameters>();
            DynamicCarouselParameters = new List<CarouselParameters>();
            CategoryParameters = new List<CategoryParameters>();
            ProductsParameters = new List<ProductsParameters>();
            Messages = new List<string>();
            MenuNameSubscriptions = new List<string>();
            // Awaited last; until it returns, ServerTime is default and OnParametersSetAsync skips
            // loading.
            ServerTime = await _businessFeed.GetServerTime();
        }

        /// <summary>
        /// Build the list with components to render based on list of ComponentsModel
        /// </summary>
        /// <returns>True whether there is at least one item added to the list with component.</returns>
        protected bool BuildComponents()
        {
            // True when PropertyComponents is null or empty; a tree that is already built is left
            // alone.
            if (!PropertyComponents?.Any() ?? true)
            {
                // Null or empty Components leaves the list empty, and the method then returns
                // false.
                if ((Components?.Count).GetValueOrDefault() > 0)
                {
                    BuildComponents(null, Components, PropertyComponents);
                }
            }

            // A null list compares as false here, so the result is false for both null and empty.
            return PropertyComponents?.Count > 0;
        }

        /// <summary>
        /// Replaces the page's component list and rebuilds after an 8 ms delay in debounce mode;
        /// passing null rebuilds from the current Components.
        /// </summary>
        public async Task Rebuild(List<ComponentsModel> components = null)
        {
            TimerUtils.InvokeSimple(
                TimeSpan.FromMilliseconds(8),
                async () =>
                {
                    // Resets every list and LoadedComponents, and fetches the server time again,
                    // before the new models are read.
                    await InitializeFields();
                    Refresh();
                    // The list is copied, so adding or removing items in the caller's list
                    // afterwards does not change Components.
                    Components = new List<ComponentsModel>(components ?? Components);
                    // FillDataComponents builds the tree from the new Components because
                    // InitializeFields emptied PropertyComponents.
                    FillDataComponents();
                },
                null,
                TimerUtils.ExecuteMode.Debounce);
        }

        private void FillDataComponents()
        {
            // Builds the tree if needed; nothing is loaded when there are no components.
            if (!BuildComponents())
            {
                return;
            }

            LoadedComponents = true;

            // On the mobile platform the tree is marked loaded, but no data request or animation
            // is started here.
            if (_runtimeApp.Platform == TelvoFen.Components.Enum.Platforms.Mobile)
            {
                return;
            }

            // Data loading and animation setup run inside the forced render, before
            // StateHasChanged.
            Refresh(() =>
            {
                LoadData();
                InitAnimations();
            });
        }

        /// <summary>
        /// Has the page's script start the entrance animations of the components just built.
        /// </summary>
        private void InitAnimations()
        {
            _jsRuntime.InvokeVoidAsync("animations.reInit");
        }

        private void Refresh(Action action = null)
        {
            // Runs on the renderer's dispatcher, so Refresh can be called from timer callbacks.
            InvokeAsync(() =>
            {
                // _ShouldRender is true only for the duration of this StateHasChanged call.
                _ShouldRender = true;

                if (action != null)
                {
                    action();
                }

                StateHasChanged();
                _ShouldRender = false;
            });
        }

        #endregion Events

        #region Public Methods

        /// <summary>
        /// Load data from api after a short delay.
        /// Adds subscription to messaging center.
        /// </summary>
        public void LoadData()
        {
            try
            {
                // The previous key is passed back in debounce mode, and the key that comes back is
                // kept for the next call.
                LastRequestName = TimerUtils.InvokeSimple(
                    TimeSpan.FromSeconds(RequestDataImmediately ? 0.1 : 0.9),
                    async () =>
                    {
                        // Subscriptions are rebuilt first, because every request below reads the
                        // lists and Messages that this pass fills.
                        ResubscribeComponents();
                        await RequestInfoPages();
                    },
                    LastRequestName,
                    TimerUtils.ExecuteMode.Debounce);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Product, dynamic carousel and menu requests are started without waiting for their
        /// results; only the category chain is awaited.
        /// </summary>
        public async Task RequestInfoPages()
        {
            GetProducts();
            GetDynamicCarouseProducts();
            GetMenus();
            await GetCategories();
        }

        #endregion Public Methods

        #region Load data

        private void GetMenus()
        {
            // Each menu name recorded by SubscribeMenus gets its own request, and the result is
            // sent with the menu name as key, without a Messages check.
            foreach (var menuName in MenuNameSubscriptions)
            {
                _menuFeed.GetMenuByName(menuName)
                    .RunAsync(menu =>
                    {
                        // Menu items are mapped as visible, a null SortOrder becomes 0, and a null
                        // menu is sent as an empty list.
                        _messagingCenter.Send<object, List<MenuItems>>(this, menuName, menu?.Select(item => new MenuItems
                        {
                            Href = item.Url,
                            CategoryCode = item.CategoryId,
                            IsVisible = true,
                            ItemName = item.Title,
                            Order = item.SortOrder.GetValueOrDefault()
                        }).ToList() ?? new List<MenuItems>());
                    });
            }
        }

        /// <summary>
        /// Get dynamic carousel products
        /// </summary>
        private void GetDynamicCarouseProducts()
        {
            // Each dynamic carousel is handled on its own, and its result is sent on its component
            // Id.
            foreach (var item in DynamicCarouselParameters)
            {
                // The parse result is discarded; text that is not a number leaves quantity at 0.
                _ = int.TryParse(item.Parameters, out var quantity);
                // In a preview template every dynamic carousel shows New products instead of
                // user-based data.
                if (_startup.IsPreviewTemplate)
                {
                    PreviewProducts(item, quantity);
                    continue;
                }

                // Signed-out users get an empty list sent on the component Id, so the component
                // still receives a message.
                if (!_infoUser.IsAuthenticated)
                {
                    _messagingCenter.Send<object, List<ProductItemModel>>(this, item.Properties.Id, new List<ProductItemModel>());
                    continue;
                }

                // CarouselType picks the request; an unknown type yields an empty list.
                TaskExecutor.RunAsync<List<ProductModel>>(
                    () => item.CarouselType switch
                    {
                        "MostViewedProducts" => _productsFeed?.GetMostViewedProductsByUser(quantity, 1),
                        "Wishlist" => _wishListFeed?.GetWishListPaginated(quantity, 1),
                        "RelatedMostViewedProducts" => _productsFeed?.GetRelationalProductsByMostViewedProducts("DEFAULT", quantity, 1, 10),
                        "RelatedWishList" => _wishListFeed?.GetRelatedProductstWishlist("DEFAULT", quantity, 1, 10),
                        "RelatedMostSeller" => _productsFeed?.GetMostSellerRelatedProductsByUser("DEFAULT", quantity, 1, 10),
                        _ => Task.FromResult(new List<ProductModel>())
                    },
                    result => OnCompletedCarousel(item, result));
            }
        }

        private void PreviewProducts(CarouselParameters item, int quantity)
        {
            // Requests the New carousel with the given quantity, for example "New:8", and keeps
            // only its New list.
            TaskExecutor.RunAsync<List<ProductModel>>(
                    async () => (await _productsFeed?.GetCarouselProductsAsync($"{"New"}:{quantity}", "WITHOUTCUSTOMFIELDS", "WITHOUTCOMBOS"))?.New,
                    result => OnCompletedCarousel(item, result));
        }

        private void OnCompletedCarousel(CarouselParameters parameters, List<ProductModel> result)
        {
            // A null result becomes an empty list; each product is mapped with the current
            // currency, tax, server time and sign-in state.
            var products = result?
                .Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax))
                .ToList() ?? new List<ProductItemModel>();

            // Sent on the component Id with no Messages check.
            _messagingCenter.Send<object, List<ProductItemModel>>(this, parameters.Properties.Id, products);
        }

        /// <summary>
        /// Removes all subscription and add again to messaging center.
        /// </summary>
        public void ResubscribeComponents()
        {
            // Each pass starts from empty lists and an empty Messages, so keys of components no
            // longer in the tree are dropped.
            CarouselParameters = new List<CarouselParameters>();
            DynamicCarouselParameters = new List<CarouselParameters>();
            CategoryParameters = new List<CategoryParameters>();
            ProductsParameters = new List<ProductsParameters>();
            Messages = new List<string>();
            // The walk visits each parent before its children, depth first.
            IterateComponents(PropertyComponents, SubscribeToMessageByComponent);
        }

        /// <summary>
        /// Removes all subscription and add again to messaging center.
        /// </summary>
        public void ResubscribeComponentsByComponent(IComponentViewModel components)
        {
            // Clears the same state as ResubscribeComponents but walks only the given component
            // and its descendants, so keys from the rest of the page are absent until the next
            // full pass.
            CarouselParameters = new List<CarouselParameters>();
            DynamicCarouselParameters = new List<CarouselParameters>();
            CategoryParameters = new List<CategoryParameters>();
            ProductsParameters = new List<ProductsParameters>();
            Messages = new List<string>();
            IterateComponents(new List<IComponentViewModel> { components }, SubscribeToMessageByComponent);
        }

        /// <summary>
        /// Iterate in a list of <see cref="IComponentViewModel"/> components and its children
        /// </summary>
        /// <param name="components">List components</param>
        /// <param name="callback">Action to be called on each iteration</param>
        private void IterateComponents(List<IComponentViewModel> components, Action<PropertyComponentModel> callback)
        {
            // A null list is treated as empty, which ends the recursion at leaf components.
            foreach (var item in components ?? new List<IComponentViewModel>())
            {
                // Every view model must be a PropertyComponentModel, because the cast throws
                // otherwise.
                callback((PropertyComponentModel)item);
                IterateComponents(item.Children, callback);
            }
        }

        private async Task GetTreeCategories()
        {
            // Only category tree components are handled here; the other category types have their
            // own loaders below.
            foreach (var category in CategoryParameters.Where(c => c.Property.Type == "TelvoFen.Components.PartialViews.Categories.CategoryTreeComponent"))
            {
                var categories = GetAdaptiveProperties<string>("CategoryCode", "Catalog", category.Property);
                var includes = GetAdaptiveProperties<bool>("IncludeSubCategories", true, category.Property);
                // Zip pairs adaptive codes and flags by position and stops at the shorter list,
                // and the component's own values are appended last. Example: codes [A, B] with
                // flags [true] give (A, true), followed by the component's own code and flag.
                var combine = categories.Zip(includes, (code, include) => (code, include))
                    .Append((category.Property.GetValueAs<string>("CategoryCode", "Catalog"), category.Property.GetValueAs<bool>("IncludeSubCategories", true)))
                    .Select(item => new { categoryCode = item.Item1, includeSubcategories = item.Item2 });

                foreach (var item in combine)
                {
                    // Pairs are fetched one after another, and each result is sent on the same
                    // component Id in that order.
                    var categoryModels = await GetTreeCategory(item.categoryCode, item.includeSubcategories);
                    if (Messages.Contains(category.Property.Id))
                    {
                        var tree = TreeCategoryModel.ConvertTo(categoryModels).ToList();
                        // Roots are marked collapsed only when the tree has exactly one root; with
                        // two or more, each is marked not collapsed.
                        tree?.ForEach(c => c.Collapsed = tree.Count == 1);

                        _messagingCenter.Send<object, List<CategoryTreeItemModel>>(this, category.Property.Id, tree);
                    }
                }
            }
        }

        private async Task GetCategoryTags()
        {
            foreach (var category in CategoryParameters.Where(c => c.Property.Type == "TelvoFen.Components.PartialViews.Categories.CategoriesTagComponent"))
            {
                var categoryCode = category.Property.GetValueAs<string>("CategoryCode", "Catalog");
                // The component's own code goes last, after any adaptive codes, so its result is
                // the last one sent.
                var categories = GetAdaptiveProperties<string>("CategoryCode", "Catalog", category.Property)
                    .Append(categoryCode);

                foreach (var item in categories)
                {
                    // Tag components always fetch with subcategories included.
                    var categoryModels = await GetTreeCategory(item, true);
                    if (Messages.Contains(category.Property.Id))
                    {
                        var models = TreeCategoryModel.ConvertToCategoryModel(categoryModels).ToList();
                        _messagingCenter.Send<object, List<CategoryItemModel>>(this, category.Property.Id, models);
                    }
                }
            }
        }

        private async Task GetExploreCategory()
        {
            // Explore and card category components share this loader and fetch without
            // subcategories.
            foreach (var category in CategoryParameters.Where(c =>
                    c.Property.Type == "TelvoFen.Components.PartialViews.Categories.ExploreCategoryComponent" ||
                    c.Property.Type == "TelvoFen.Components.PartialViews.Categories.CardCategoryComponent"))
            {
                var categoryCode = category.Property.GetValueAs<string>("CategoryCode", "Catalog");
                var categories = GetAdaptiveProperties<string>("CategoryCode", "Catalog", category.Property)
                    .Append(categoryCode);

                foreach (var item in categories)
                {
                    var categoryModels = await GetTreeCategory(item, false);
                    if (Messages.Contains(category.Property.Id))
                    {
                        var models = TreeCategoryModel.ConvertToCategoryModel(categoryModels).ToList();
                        _messagingCenter.Send<object, List<CategoryItemModel>>(this, category.Property.Id, models);
                    }
                }
            }
        }

        public async Task<List<TreeCategoryModel>> GetTreeCategory(string categoryCode, bool includeSubcategories)
        {
            var categoryModels = await _catalog.GetTreeCategory(categoryCode);
            // When subcategories are not wanted, each top-level category gets an empty
            // SubCategories list, so only roots reach the component; a null or empty result is
            // returned unchanged.
            if (!includeSubcategories && categoryModels?.Count > 0)
            {
                categoryModels.ForEach(c => c.SubCategories = new List<TreeCategoryModel>());
            }

            return categoryModels;
        }

        /// <summary>
        /// The flat category list is sent first, then the tree, tag and explore loaders run one
        /// after another.
        /// </summary>
        private async Task LoadCategories(List<CategoriesModel> categories)
        {
            SetCategoryModel(categories);
            await GetTreeCategories();
            await GetCategoryTags();
            await GetExploreCategory();
        }

        /// <summary>
        /// Get list of categories
        /// </summary>
        private async Task GetCategories()
        {
            var categories = await _catalog.GetApiAllCategoryAsync();
            await LoadCategories(categories);
        }

        /// <summary>
        /// Get list of products
        /// </summary>
        private void GetProducts()
        {
            // For example "New:12|Featured:15"; the string is empty when the page has none of
            // these three carousels, and then no combined request is made.
            var productsParameters = GetCarouselParameters();
            if (!string.IsNullOrEmpty(productsParameters))
            {
                _productsFeed.GetCarouselProductsAsync(productsParameters, "WITHOUTCUSTOMFIELDS", "WITHOUTCOMBOS")
                    .RunAsync(carousel =>
                    {
                        // Each section is mapped separately; a missing section stays null and is
                        // sent as null.
                        var products = carousel?.Featured?.Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();
                        var news = carousel?.New?.Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();
                        var mostViewed = carousel?.Mostviewed?.Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();

                        // Each carousel type is sent on its type name, so all carousels of one
                        // type receive the same list.
                        if (Messages.Contains("New"))
                        {
                            _messagingCenter.Send<object, List<ProductItemModel>>(this, "New", news);
                        }

                        if (Messages.Contains("Featured"))
                        {
                            _messagingCenter.Send<object, List<ProductItemModel>>(this, "Featured", products);
                        }

                        if (Messages.Contains("MostViewed"))
                        {
                            _messagingCenter.Send<object, List<ProductItemModel>>(this, "MostViewed", mostViewed);
                        }
                    });
            }

            // Most-seller carousels are kept in CategoryParameters; each one makes its own request
            // with its ChildCount (default 12) and CategoryCode (default empty).
            foreach (var parameter in CategoryParameters)
            {
                if (parameter.Property.Type == "TelvoFen.Components.PartialViews.Carousel.CarouselMostSellerProductComponent")
                {
                    _productsFeed.GetMostSellerProducts(parameter.Property.GetValueAs<int>("ChildCount", 12), parameter.Property.GetValueAs<string>("CategoryCode", string.Empty))
                        .RunAsync(products =>
                        {
                            var productModels = products?.Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();
                            if (Messages.Contains(parameter.Property.Id))
                            {
                                _messagingCenter.Send<object, List<ProductItemModel>>(this, parameter.Property.Id, productModels);
                            }
                        });
                }
            }

            foreach (var parameter in CarouselParameters)
            {
                if (parameter.CarouselType == "Discounts")
                {
                    var childCount = parameter.Properties.GetValueAs<int>("ChildCount", 12);
                    // Each Discounts carousel makes one request for the largest count among its
                    // adaptive values and its own; for example, adaptive counts 8 and 20 with an
                    // own count of 12 request 20 products.
                    var childCounts = this.GetAdaptiveProperties<int>(
                        "ChildCount", 
                        12, 
                        parameter.Properties)
                        .Append(childCount);
                    _productsFeed.GetDiscountProductsAsync(
                        childCounts.DefaultIfEmpty().Max(), "DEFAULT", true)
                        .RunAsync(products =>
                        {
                            var productModels = products?.Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();
                            if (Messages.Contains("Discounts"))
                            {
                                // All Discounts carousels share the key "Discounts".
                                _messagingCenter.Send<object, List<ProductItemModel>>(this, "Discounts", productModels);
                            }
                        });
                }
            }

            SetCarouselSelectedProducts();

            // Checked before the request, so no call is made without a deal component; the first
            // product, or null, is sent.
            if (Messages.Contains("DealOfTheDay"))
            {
                _productsFeed.GetDiscountProductsAsync(1, "BESTDISCOUNT", false)
                    .RunAsync(products =>
                    {
                        var productModels = products?.Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();
                        if (Messages.Contains("DealOfTheDay"))
                        {
                            _messagingCenter.Send<object, ProductItemModel>(this, "DealOfTheDay", productModels?.FirstOrDefault());
                        }
                    });
            }
        }

        private void SetCarouselSelectedProducts()
        {
            // Codes from selected-products carousels and from product cards are merged into one
            // request; duplicates are not removed.
            var productsProductCodes = GetCarouselProductsProductCodes();
            var productProductCodes = GetSingleProductsProductCodes();

            if (productProductCodes.Count > 0)
            {
                productsProductCodes.AddRange(productProductCodes);
            }

            // No request is made when neither source has a code.
            if (productsProductCodes.Count == 0)
            {
                return;
            }

            _productsFeed.GetSelecteProductsAsync(productsProductCodes)
                .RunAsync(products =>
                {
                    foreach (var parameter in CarouselParameters)
                    {
                        if (parameter.CarouselType == "SelectedProducts")
                        {
                            // Each carousel keeps only the returned products whose codes it lists,
                            // in the order they were returned.
                            var codes = parameter.Parameters?.Split("|").ToList() ?? new List<string>();
                            var productProduct = products?.Where(p => codes.Contains(p.ProductCode)).Select(p => p.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax)).ToList();
                            // The check uses the shared key "SelectedProducts", while the list is
                            // sent on the carousel's own Id.
                            if (Messages.Contains("SelectedProducts"))
                            {
                                _messagingCenter.Send<object, List<ProductItemModel>>(this, parameter.Properties.Id, productProduct);
                            }
                        }
                    }

                    // A null result has already been sent as null to the carousels above; product
                    // cards receive nothing.
                    if (products == null)
                    {
                        return;
                    }

                    foreach (var product in products)
                    {
                        // Only products a card asked for are sent, each on its product code.
                        if (ProductsParameters.Any(p => p.ProductCode == product.ProductCode))
                        {
                            _messagingCenter.Send<object, ProductItemModel>(this, product.ProductCode, product.ToProductComponentModel(_businessSettings.CurrencySymbol, _wishList.ToggleToWishList, ServerTime, _infoUser.IsAuthenticated, _businessSettings.BusinessTax));
                        }
                    }
                });
        }
        /// <summary>
        /// Build the parameter closer to the API.
        /// </summary>
        /// <returns>Example: New:12|Featured:15</returns>
        private string GetCarouselParameters()
        {
            // Only New, Featured and MostViewed are included, and SetCarouselProperties set their
            // Parameters as "Type:Count".
            return string.Join(
                "|",
                CarouselParameters
                    .Where(p => p.CarouselType == "New" || p.CarouselType == "Featured" || p.CarouselType == "MostViewed")
                    .Select(p => p.Parameters));
        }

        private List<string> GetCarouselProductsProductCodes()
        {
            // Each selected-products carousel contributes its pipe-separated codes; a null
            // Parameters contributes none.
            return CarouselParameters?
                .Where(p => p.CarouselType == "SelectedProducts")
                .SelectMany(p => p.Parameters?.Split("|") ?? Array.Empty<string>())
                .ToList() ?? new List<string>();
        }

        private List<string> GetSingleProductsProductCodes()
        {
            return ProductsParameters?.Select(p => p.ProductCode).ToList() ?? new List<string>();
        }

        /// <summary>
        /// Mapping class to pass to components
        /// </summary>
        /// <param name="categories">Categories list</param>
        private void SetCategoryModel(List<CategoriesModel> categories)
        {
            // With subcategories the link goes to the categories page of the category's catalog,
            // falling back to the main catalog and then "Catalog". Otherwise it goes to the single
            // category page with fixed trailing segments; for example, code 12 gives
            // /Catalog/Category/Catalog/12/ALLBRANDS/0/0/0/1.
            var models = categories.Select(category => new CategoryItemModel
            {
                CategoryName = category.CategoryName,
                UrlCategory = category.HasSubcategories ? $"/Catalog/Categories/{category?.Catalog ?? _businessSettings.MainCatalog ?? "Catalog"}/{category.CategoryCode}" : $"/Catalog/Category/{"Catalog"}/{category.CategoryCode}/ALLBRANDS/0/0/0/1",
                UrlImage = category.ImageFileName?.GetUrlImage()
            }).ToList();

            // The list is mapped every time but sent only when a categories component is present.
            if (Messages.Contains("Categories"))
            {
                _messagingCenter.Send<object, List<CategoryItemModel>>(this, "Categories", models);
            }
        }

        /// <summary>
        /// Build all components recursively
        /// </summary>
        /// <param name="parent">Parent component</param>
        /// <param name="components">List components</param>
        /// <param name="propertyComponents">Property components</param>
        private void BuildComponents(ComponentsModel parent, List<ComponentsModel> components, List<IComponentViewModel> propertyComponents)
        {
            foreach (var item in components ?? new List<ComponentsModel>())
            {
                // The business language is set on every model, children included.
                item.Language = _businessSettings.Language;
                var child = (PropertyComponentModel)item;
                // Children are reset before recursion, so rebuilding from the same models does not
                // keep old children.
                child.Children = new List<IComponentViewModel>();
                // Root models get a null Parent.
                child.Parent = parent == null ? null : (PropertyComponentModel)parent;
                propertyComponents.Add(child);

                if (item.Children?.Count > 0)
                {
                    // Recurses with the child's own list as the target, so the view model tree
                    // mirrors the model tree.
                    BuildComponents(item, item.Children, child.Children);
                }
            }
        }

        private void SubscribeToMessageByComponent(PropertyComponentModel property)
        {
            // Unknown types are ignored; a header both starts its service and registers as a
            // category consumer.
            switch (property.Type)
            {
                case "TelvoFen.Components.PartialViews.Header.HeaderComponent":
                    SubscriptionHeaderService(property);
                    SetCategoryParameters(property);
                    break;

                case "TelvoFen.Components.PartialViews.Footer.FooterComponent":
                    SubscriptionFooterService(property);
                    break;

                case "TelvoFen.Components.PartialViews.Subscription.SubscriptionComponent":
                    SubscriptionRequiredService(property);
                    break;

                case "TelvoFen.Components.PartialViews.Menu.MenuComponent":
                    SubscribeMenus(property);
                    break;

                case "TelvoFen.Components.PartialViews.Contact.ContactComponent":
                    ContactRequiredService(property);
                    break;

                case "TelvoFen.Components.PartialViews.DealOfTheDay.DealOfTheDayComponent":
                    // This key is only a flag: the deal request in GetProducts runs when it is
                    // present.
                    if (!Messages.Contains("DealOfTheDay"))
                    {
                        Messages.Add("DealOfTheDay");
                    }

                    break;

                case "TelvoFen.Components.PartialViews.Carousel.CarouselProductComponent":
                    SetCarouselProperties(property);
                    break;

                case "TelvoFen.Components.PartialViews.Carousel.CarouselDynamicComponent":
                    SetCarouselDynamicProperties(property);
                    break;

                case "TelvoFen.Components.PartialViews.Categories.CategoriesTagComponent":
                case "TelvoFen.Components.PartialViews.Categories.CategoryTreeComponent":
                case "TelvoFen.Components.PartialViews.Categories.CardCategoryComponent":
                case "TelvoFen.Components.PartialViews.Carousel.CarouselMostSellerProductComponent":
                case "TelvoFen.Components.PartialViews.Categories.ExploreCategoryComponent":
                    SetCategoryParameters(property);
                    break;

                case "TelvoFen.Components.PartialViews.Categories.CategoriesComponent":
                    if (!Messages.Contains("Categories"))
                    {
                        Messages.Add("Categories");
                    }

                    break;

                case "TelvoFen.Components.PartialViews.Product.ProductCardComponent":
                    SubscribeToProduct(property);
                    break;
            }
        }

        private void SubscribeMenus(PropertyComponentModel property)
        {
            // A missing MenuName is recorded as an empty string; names are kept distinct.
            var menuName = property.GetValueAs<string>("MenuName", string.Empty);
            if (!MenuNameSubscriptions.Contains(menuName))
            {
                MenuNameSubscriptions.Add(menuName);
            }
        }

        private void SubscribeToProduct(PropertyComponentModel property)
        {
            var productCode = property.GetValueAs<string>("ProductCode", string.Empty);
            // The card's own code is appended after any adaptive codes; Messages doubles as the
            // seen set, so each code gets one ProductsParameters entry.
            var productCodes = this.GetAdaptiveProperties<string>("ProductCode", string.Empty, property)
                .Append(productCode);
            foreach (var item in productCodes)
            {
                if (!Messages.Contains(item))
                {
                    Messages.Add(item);
                    ProductsParameters.Add(new ProductsParameters(item));
                }
            }
        }

        private List<T> GetAdaptiveProperties<T>(string key, T empty, PropertyComponentModel property)
        {
            var values = new List<T>();
            // Reads only direct children of the adaptive properties type, in child order; a child
            // whose Settings is missing or lacks the key adds nothing, so the list can be empty.
            foreach (var adaptativeProperty in property.Children.Where(c => c.Type == "TelvoFen.Components.PartialViews.AdaptiveProperties.AdaptivePropertiesComponent"))
            {
                var properties = adaptativeProperty
                    .GetValueAs<TelvoFen.Components.Models.AdaptiveProperties.AdaptiveSettings>("Settings", null)?.Properties;
                if (properties?.ContainsKey(key) == true)
                {
                    values.Add(TelvoFen.Components.Models.AdaptiveProperties.AdaptiveSettings.TryParseValue<T>(properties[key]));
                }
            }

            return values;
        }

        private void SubscriptionHeaderService(PropertyComponentModel property)
        {
            // The header service is started with the user, configuration and dialog service passed
            // down to this page.
            _myServiceFactory.Create<IHeaderService>().StartService(property, User, Configurations, DialogService);
        }

        private void SubscriptionFooterService(PropertyComponentModel property)
        {
            _myServiceFactory.Create<IFooterService>().StartService(property);
        }

        private void SubscriptionRequiredService(PropertyComponentModel property)
        {
            try
            {
                // Any exception from creating or starting the subscription service is swallowed,
                // so the tree walk continues.
                _myServiceFactory.Create<ISubscriptionService>().StartService(property, Configurations, DialogService);
            }
            catch (Exception)
            {
            }
        }

        private void ContactRequiredService(PropertyComponentModel property)
        {
            _myServiceFactory.Create<TelvoFen.Shared.Services.Contact.IContactService>().StartService(property, Configurations, DialogService);
        }

        private void SetCategoryParameters(PropertyComponentModel property)
        {
            // The Id is added to Messages only once, but an entry is appended on each call;
            // headers come through here too, so their Id is checked like any category component's.
            if (!Messages.Contains(property.Id))
            {
                Messages.Add(property.Id);                
            }

            CategoryParameters.Add(new CategoryParameters { Property = property });
        }

        private void SetCarouselDynamicProperties(PropertyComponentModel property)
        {
            (string CarouselType, int ChildCount) carouselProperties = GetCarouselProperties(property);
            // No Messages key is added, because dynamic carousel results are sent without a check.
            DynamicCarouselParameters.Add(new CarouselParameters
            {
                Properties = property,
                CarouselType = carouselProperties.CarouselType,
                Parameters = carouselProperties.ChildCount.ToString()
            });
        }

        private void SetCarouselProperties(PropertyComponentModel property)
        {
            (string CarouselType, int ChildCount) carouselProperties = GetCarouselProperties(property);

            // Keyed by carousel type, so several carousels of one type share a single key.
            if (!Messages.Contains(carouselProperties.CarouselType))
            {
                Messages.Add(carouselProperties.CarouselType);
            }

            var carouselParam = new CarouselParameters { Properties = property, CarouselType = carouselProperties.CarouselType };
            switch (carouselProperties.CarouselType)
            {
                case "Featured":
                case "New":
                case "MostViewed":
                    // For example, a New carousel with ChildCount 12 gets "New:12".
                    carouselParam.Parameters = $"{carouselProperties.CarouselType}:{carouselProperties.ChildCount}";
                    break;

                case "SelectedProducts":
                    var products = property.GetValueAs<string>("ProductCodes", string.Empty);
                    // Blank codes leave Parameters null, which GetCarouselProductsProductCodes
                    // treats as no codes.
                    if (!string.IsNullOrEmpty(products?.Trim()))
                    {
                        carouselParam.Parameters = products;
                    }

                    break;
            }

            CarouselParameters.Add(carouselParam);
        }

        private (string CarouselType, int ChildCount) GetCarouselProperties(PropertyComponentModel property)
        {
            // Missing values default to an empty type and a count of 12.
            return (
                property.GetValueAs("CarouselType", string.Empty),
                property.GetValueAs("ChildCount", 12));
        }
        #endregion Load data
    }
}

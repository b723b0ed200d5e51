/*
 * Names the keys under which the app caches data in local storage. They cover cart and orders,
 * catalog and product lists, branch offices and hours, the user's profile, points and tokens,
 * settings, exchange rates and the app version. Every key is a fixed string except ProductDetail,
 * which is a format with one placeholder.
 */
namespace TelvoFen.Shared.Constants;

/// <summary>
/// Each value is used verbatim as a storage key, so changing a value leaves entries already saved
/// under the old key unreachable.
/// </summary>
public class LocalStorageKeyNames
{
    public const string NavCartCount = "NavCartCount";

    public const string Order = "Order";

    public const string Orders = "Orders";

    public const string OrderDetail = "OrderDetail";

    public const string SearchResult = "SearchResult";

    /// <summary>
    /// Fill the placeholder before use: string.Format(ProductDetail, "A12") gives "Product-A12", so
    /// each product is cached under its own key.
    /// </summary>
    public const string ProductDetail = "Product-{0}";

    public const string UpdatePendingItems = "UpdatePendingItems";

    public const string CartSyncInProcess = "CartSyncInProcess";

    public const string WishList = "WishList";

    public const string CategoryTree = "CategoryTree";

    public const string AllCategories = "AllCategories";

    public const string AllBrands = "AllBrands";

    public const string ModalDisplayed = "ModalDisplayed";

    public const string AddressBook = "AddressBook";

    public const string GalleryFiles = "GalleryFiles";

    public const string ProductsNew = "ProductsNew";

    public const string ProductsFeatured = "ProductsFeatured";

    public const string ProductsMostViewed = "ProductsMostViewed";

    public const string ProductsOnOffer = "ProductsOnOffer";

    public const string CarouselSelectedProducts = "CarouselSelectedProducts";

    public const string BusinessSettings = "BusinessSettings";

    public const string CallingCodes = "CallingCodes";

    public const string UserPoints = "UserPoints";

    public const string UserLogsPoints = "UserLogsPoints";

    public const string Token = "Token";

    public const string Notifications = "Notifications";

    public const string OrderId = "OrderId";

    public const string SocialMedia = "SocialMedia";

    public const string BranchOffices = "BranchOffices";

    public const string SelectedBranchOffices = "SelectedBranchOffices";

    public const string OpeningHours = "OpeningHours";

    /// <summary>
    /// Pickup and delivery keep separate default branch office keys, so saving one never overwrites
    /// the other.
    /// </summary>
    public const string DefaultPickupBranchOffice = "DefaultPickupBranchOffice";

    public const string DefaultDeliveryBranchOffice = "DefaultDeliveryBranchOffice";

    public const string BranchOfficeAddress = "BranchOfficeAddress";

    public const string DeliveryConditions = "DeliveryConditions";

    public const string BranchOfficeHours = "BranchOfficeHours";

    public const string ServiceType = "ServiceType";

    public const string CurrentUserAddress = "CurrentUserAddress";

    public const string UserCustomFields = "UserCustomFields";

    public const string AllCategoriesCarousel = "AllCategoriesCarousel";

    public const string StatusOrders = "StatusOrders";

    /// <summary>
    /// Inside this class the simple name CustomFields refers to this constant, not to the
    /// CustomFields class in the same namespace, so code here must qualify that class to reach it.
    /// </summary>
    public const string CustomFields = "CustomFields";

    public const string MostSellerProducts = "MostSellerProducts";

    public const string MostViewedProducts = "MostViewedProducts";

    /// <summary>
    /// The simple name Pages likewise means this constant inside this class rather than the Pages
    /// class.
    /// </summary>
    public const string Pages = "Pages";

    public const string ThemeColor = "ThemeColor";

    public const string Menu = "Menu";

    public const string Claim = "_claim";

    public const string Ip = "Ip";

    public const string PhoneBlocked = "PhoneBlocked";

    public const string BlockedAccount = "BlockedAccount";

    public const string LoginAccessToken = "login-access-token";

    public const string AuthToShowCreditCard = "AuthToShowCreditCard";

    public const string LasAuthToShowCreditCard = "LasAuthToShowCreditCard";

    public const string SessionLog = "SessionLog";

    /// <summary>
    /// Catalog keys share the "Catalog." prefix in their values, and SoldProducts uses that prefix
    /// too although its constant name does not.
    /// </summary>
    public const string CatalogCategoryDetails = "Catalog.CategoryDetails";

    public const string CatalogSelectedCategory = "Catalog.SelectedCategory";

    public const string CatalogmetaKeywords = "Catalog.metaKeywords";

    public const string CatalogBrands = "Catalog.Brands";

    public const string CatalogCategories = "Catalog.Categories";

    public const string CatalogmetaDescription = "Catalog.metaDescription";

    public const string CatalogMostSellers = "Catalog.MostSellers";

    public const string CatalogMostViews = "Catalog.MostViews";

    public const string CatalogProducts = "Catalog.Products";

    public const string SoldProducts = "Catalog.SoldProducts";

    public const string VersionApp = "VersionApp";

    public const string ProductReviews = "ProductReviews";


    public const string LatestRateApproved = "LatestRateApproved";
    public const string VariableReviews = "VariableReviews";

    public const string CurrencyExchange = "CurrencyExchange";
}

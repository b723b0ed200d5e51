/*
 * Message names for the messaging center through which components notify each other. A sender and
 * a subscriber meet only when they pass the identical string. Every value here equals its field
 * name. Changing a value moves the topic for every caller that uses the constant, but not for any
 * place that writes the literal. BaseComponent itself sends with the literal "PropertyHasChanged",
 * with the lower-cased property name as payload, which is not among these constants.
 */
namespace TelvoFen.Components.Constants
{
    public class MessaginCenterNames
    {
        /// <summary>
        /// Names group loosely by prefix (Request, On, Header) and by wish list and cart. The
        /// prefix carries no behavior; only the exact string matters.
        /// </summary>
        public const string ProductCard = "ProductCard";
        public const string DealOfTheDay = "DealOfTheDay";
        public const string MostViewedProducts = "MostViewedProducts";
        public const string CarouselProducts = "CarouselProducts";
        public const string Categories = "Categories";
        public const string CategoriesTree = "CategoriesTree";
        public const string CategoryTags = "CategoryTags";
        public const string Subscription = "Subscription";
        public const string SingleProduct = "SingleProduct";
        public const string ReSubscribe = "ReSubscribe";
        public const string RefreshCarousel = "RefreshCarousel";
        public const string UnSubscribe = "UnSubscribe";
        public const string RequestWebMenu = "RequestWebMenu";
        public const string RequestAppMenu = "RequestAppMenu";
        public const string RequestSingleProduct = "RequestSingleProduct";
        public const string RequestCategoriesTag = "RequestCategoriesTag";
        /// <summary>
        /// Spelled LanguagedChange in both name and value, and senders and subscribers must use
        /// this exact spelling to meet.
        /// </summary>
        public const string LanguagedChange = "LanguagedChange";
        public const string RequestTreeCategories = "RequestTreeCategories";
        public const string RequestExploreCategories = "RequestExploreCategories";
        public const string RequestMostSellerProducts = "RequestMostSellerProducts";
        public const string RequestDynamicProducts = "RequestDynamicProducts";
        public const string ErrorCaptchaSubscription = "ErrorCaptchaSubscription";
        public const string ContactSubmit = "ContactSubmit";
        public const string ContactError = "ContactError";
        public const string OnSearch = "OnSearch";
        public const string OnGoBack = "OnGoBack";
        public const string OnShare = "OnShare";
        public const string ToggleNavMenu = "ToggleNavMenu";
        public const string Quantity = "Quantity";
        public const string SizeWindowChanged = "SizeWindowChanged";
        public const string DeviceInfoInitialized = "DeviceInfoInitialized";
        public const string AppMenu = "AppMenu";
        public const string Menu = "Menu";
        /// <summary>
        /// Refresh here is a topic string, separate from BaseComponent.Refresh, which re-renders
        /// one component directly.
        /// </summary>
        public const string Refresh = "Refresh";
        public const string HeaderTitle = "HeaderTitle";
        public const string HeaderHideSearch = "HeaderHideSearch";
        public const string HeaderHideShare = "HeaderHideShare";
        /// <summary>
        /// Each wish-list and cart name is its own topic. CheckInWishList and ProductInWishList,
        /// for example, are different strings and do not receive each other's messages.
        /// </summary>
        public const string ProductInWishList = "ProductInWishList";
        public const string CheckInWishList = "CheckInWishList";
        public const string WishList = "WishList";
        public const string InsertedInWishListResult = "InsertedInWishListResult";
        public const string InsertInWishList = "InsertInWishList";
        public const string ProductInCart = "ProductInCart";
        public const string CheckInCart = "CheckInCart";
        public const string Cart = "Cart";
        public const string InsertedInCartListResult = "InsertedInCartListResult";
        public const string UpsertInCart = "UpsertInCart";
        public const string GoToShoppingCart = "GoToShoppingCart";
        public const string GoToLogin = "GoToLogin";
        public const string InstallPrompt = "InstallPrompt";
        public const string GoToSignOut = "GoToSignOut";
        public const string ShareProduct = "ShareProduct";
        public const string ReviewProduct = "ReviewProduct";
    }
}

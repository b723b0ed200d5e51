/*
 * Property keys for header content, each string equal to its field name. BaseComponent.GetProperty
 * defaults its key to the calling member's name. A component property called CartTitle therefore
 * reads the same key as HeaderProperties.CartTitle without passing it explicitly.
 */
namespace TelvoFen.Components.Constants
{
    public class HeaderProperties
    {
        public const string WebMenuComponentType = "WebMenuComponentType";
        public const string AppMenuComponentType = "AppMenuComponentType";
        public const string WebMenuName = "WebMenuName";
        public const string AllCategoryTitle = "AllCategoryTitle";
        public const string MenuHorizontalAlign = "MenuHorizontalAlign";
        public const string ShowFilterByCategory = "ShowFilterByCategory";
        public const string Title = "Title";
        public const string BusinessLogo = "BusinessLogo";
        /// <summary>
        /// Same string as FooterProperties.BusinessName, so both resolve to one key whenever they
        /// are looked up on the same view model.
        /// </summary>
        public const string BusinessName = "BusinessName";
        public const string PlaceholderSearch = "PlaceholderSearch";
        public const string HelloLabel = "HelloLabel";
        public const string MyAccountHelloLabel = "MyAccountHelloLabel";
        public const string DeliveryConditions = "DeliveryConditions";
        public const string LoginLabel = "LoginLabel";
        public const string Categories = "Categories";
        public const string AppMenuItems = "AppMenuItems";
        public const string WebMenuItems = "WebMenuItems";
        public const string MenuTitle = "MenuTitle";
        public const string CartTitle = "CartTitle";

    }
}

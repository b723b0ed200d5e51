/*
 * Keeps a slide-out menu in step with app-wide messages. On initialization it subscribes to menu
 * items, a category tree, most-viewed products and a toggle request; each handler stores its
 * payload in a base-class property and calls Refresh so the markup re-renders. Whether the menu is
 * open lives in CollapseNavMenu: ToggleNavMenu flips it and pushes it to the SideBar, while
 * ChangeSideBar takes back the state the SideBar reports. Subscriptions for this instance are
 * dropped on disposal.
 */
namespace TelvoFen.Components.PartialViews.Header.Minimalist
{
    using Enums;
    using Microsoft.AspNetCore.Components;
    using Models.Category;
    using Models.Menu;
    using Models.Product;
    using Constants;
    using Models.User;
    using Shared.Controls;
    using Shared.Icons;

    public partial class AppMenuComponent : HeaderComponentBase, IDisposable
    {
        /// <summary>
        /// Gets or sets the navigation manager.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        [CascadingParameter]
        private IUser? User { get; set; }

        /// <summary>
        /// Gets or sets the side bar.
        /// </summary>
        private SideBar SideBar { get; set; } = default!;

        /// <summary>
        /// Gets or sets the collapse nav menu.
        /// </summary>
        private bool CollapseNavMenu { get; set; } = true;
        /// <summary>
        /// Gets the nav menu class name.
        /// </summary>
        private string NavMenuCssClass => CollapseNavMenu ? "lateral-menu-open" : string.Empty;

        /// <summary>
        /// Called when [initialized].
        /// </summary>
        protected override void OnInitialized()
        {
            // The menu starts closed even though the property initializer says true, so the first
            // toggle opens it: false becomes true, and SideBar.Toggle(true) is called.
            CollapseNavMenu = false;
            MessagingCenter.Subscribe<List<MenuItems>>(this, MessaginCenterNames.AppMenu, SetAppMenu, true);
            // The category tree is keyed by this component's own Id rather than a shared token, so
            // only a sender using that Id reaches this menu.
            MessagingCenter.Subscribe<List<CategoryTreeItemModel>>(this, Component.Id, SetCategoryTreeModel, true);
            MessagingCenter.Subscribe<List<ProductModel>>(this, MessaginCenterNames.MostViewedProducts, SetMostViewedProducts, true);
            // Any component can open or close the menu by sending this string token; the header's
            // ToggleMenu does so.
            MessagingCenter.Subscribe<bool>(this, "ToggleNavMenu", ToggleNavMenu, false);

            base.OnInitialized();
        }

        /// <summary>
        /// Goes to sign out.
        /// </summary>
        private void GoToSignOut()
        {
            MessagingCenter.Send<object, bool>(this, MessaginCenterNames.GoToSignOut, true);
        }

        /// <summary>
        /// Goes to sign in.
        /// </summary>
        private void GoToSignIn()
        {
            MessagingCenter.Send<object, bool>(this, MessaginCenterNames.GoToLogin, true);
        }

        /// <summary>
        /// Toggles the nav menu.
        /// </summary>
        public void ToggleNavMenu()
        {
            CollapseNavMenu = !CollapseNavMenu;
            // SideBar is filled by the @ref in the markup, which Blazor assigns only after the
            // first render, so this call needs the component to have rendered once.
            SideBar.Toggle(CollapseNavMenu);
            Refresh();
        }

        /// <summary>
        /// OnChange callback of the SideBar: it only records the state the bar reports, with no
        /// Toggle or Refresh, so that the next ToggleNavMenu flips from the bar's actual state
        /// (closed by the bar itself gives false, and the next toggle opens it).
        /// </summary>
        public void ChangeSideBar(bool toggle)
        {
            CollapseNavMenu = toggle;
        }

        /// <summary>
        /// Toggles the nav menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="bool" /> instance containing the event data.</param>
        public void ToggleNavMenu(object sender, bool e)
        {
            // Adapter to the messaging handler signature; the bool payload is ignored, so every
            // message toggles, whatever its value.
            ToggleNavMenu();
        }

        /// <summary>
        /// Sets the application menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="menuItems">The menu items.</param>
        private void SetAppMenu(object sender, List<MenuItems> menuItems)
        {
            AppMenuItems = menuItems;
            Refresh();
        }

        /// <summary>
        /// Sets the most viewed products.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="products">The products.</param>
        private void SetMostViewedProducts(object sender, List<ProductModel> products)
        {
            MostViewedProducts = products;
            Refresh();
        }

        /// <summary>
        /// Sets the category tree model.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="categoryTrees">The category trees.</param>
        private void SetCategoryTreeModel(object sender, List<CategoryTreeItemModel> categoryTrees)
        {
            TreeCategories = categoryTrees;
            Refresh();
        }

        void IDisposable.Dispose()
        {
            // Removes the subscriptions held by this instance.
            MessagingCenter.Unsubscribe<AppMenuComponent>(this);
        }
    }
}

/*
 * Sets up a header component. StartService writes the logo, business name and localized labels
 * into its properties. It then publishes the web menu, a default app menu and a category tree
 * through the messaging center. The menu and category loads finish asynchronously, so their
 * messages and the filled Categories list arrive after the first Refresh. StartService keeps the
 * component so that SetTitle can change its Title later, and SetTitle does nothing before
 * StartService has run.
 */
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Services.Header;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Utils;
using TelvoFen.Shared.Extensions;
using System;
using System.Linq;
using TelvoFen.Shared.Models.Menu;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Models.Component;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services.Localization;
using TelvoFen.Components.Services;
using System.Collections.Generic;
using TelvoFen.Components.ViewModels;
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.User;
using SharedUI.Models;
using TelvoFen.Components.Utils;
using TelvoFen.Components;

namespace SharedUI.Services.Header;
public class HeaderService : BaseService, IHeaderService
{
    private readonly IBusinessSettings _businessSettings;
    private readonly IMessagingCenter _messagingCenter;
    private readonly ICatalogFeed _catalog;
    private readonly ILocalizationService _localizationService;
    private readonly IMenuFeed _menuFeed;
    /// <summary>
    /// Assigned at the end of StartService and null until then, which SetTitle checks for.
    /// </summary>
    private PropertyComponentModel _component;

    public HeaderService(
        IMessagingCenter messagingCenter,
        IBusinessSettings businessSettings,
        ILocalizationService localizationService,
        IMenuFeed menuFeed,
        ICatalogFeed catalog)
    {
        _localizationService = localizationService;
        _menuFeed = menuFeed;
        _businessSettings = businessSettings;
        _messagingCenter = messagingCenter;
        _catalog = catalog;
    }

    public void StartService(PropertyComponentModel component, IUser user, IComponentConfiguration Configuration, object dialogService)
    {
 
        // A null or whitespace-only logo falls back to a placeholder image path only when
        // Configuration.ShowPlaceholders is set. Otherwise it becomes an empty path. A non-blank
        // logo is used untrimmed, and every result is prefixed with AppConfigurations.UrlS3.
        string logo = string.IsNullOrEmpty(_businessSettings.BusinessLogo?.Trim()) ? Configuration.ShowPlaceholders ? "/online.storage/TORLAFEN/PWA/images/tu-logo.png" : string.Empty : _businessSettings.BusinessLogo;
        SetProperty<string>("BusinessLogo", AppConfigurations.UrlS3 + logo, component);
        SetProperty<string>("BusinessName", _businessSettings.BusinessName, component);
        SetProperty<string>("PlaceholderSearch", _localizationService.GetString("Search"), component);
        SetProperty<string>("HelloLabel", _localizationService.GetString("Hello"), component);
        SetProperty<string>("MyAccountHelloLabel", _localizationService.GetString("MyAccount"), component);
        SetProperty<string>("DeliveryConditions", _localizationService.GetString("DeliveryConditions"), component);
        SetProperty<string>("LoginLabel", _localizationService.GetString("LogIn"), component);
        // Starts as an empty list. It is replaced when the category load started in SetAppMenu
        // completes.
        SetProperty<List<SelectItemModel>>("Categories", new List<SelectItemModel>(), component);
        // An anonymous or null user gets the localized greeting followed by a single trailing
        // space.
        SetProperty<string>("MenuTitle", _localizationService.GetString("Hello") + " " + (user is not null && user.IsAuthenticated ? user.FullName : ""), component);
        SetProperty<string>("CartTitle", _localizationService.GetString("CartTitle") ?? "", component);
        SetProperty<string>("CartTitle", _localizationService.GetString("CartTitle") ?? "", component);
        SetProperty<string>("Title", string.Empty, component);

        SetWebMenu(component);
        SetAppMenu(component);
        component.Refresh("Properties");

        _component = component;

    }

    private void SetWebMenu(PropertyComponentModel component)
    {
        // The menu name read from the component serves as both the feed key and the message name,
        // so subscribers must listen under that name. A null name is sent as an empty string.
        string menuName = component.GetValueAs<string>("WebMenuName");
        _menuFeed.GetMenuByName(menuName).RunAsync(menu =>
        {
            try
            {
                // Feed items map to MenuItems, with a missing SortOrder becoming 0. A null menu
                // sends an empty list, and any exception thrown while mapping or sending is caught
                // here.
                _messagingCenter.Send<object, List<MenuItems>>(this, menuName ?? string.Empty, menu?.Select(m => new MenuItems()
                {
                    Href = m.Url,
                    CategoryCode = m.CategoryId,
                    IsVisible = true,
                    ItemName = m.Title,
                    Order = m.SortOrder ?? 0,
                }).ToList() ?? new List<MenuItems>());
            }
            catch (Exception) { }
        });
    }

    private void SetAppMenu(PropertyComponentModel component)
    {
        // The default app menu is sent right away, before the category load starts.
        _messagingCenter.Send<object, List<MenuItems>>(this, "AppMenu", Models.Menus.GetDefault(_businessSettings.SocialMedia?.Whatsapp));
        _catalog.GetApiAllCategoryAsync().RunAsync(async categories=>
        {
            // CategoryCode defaults to "Catalog" when the component has no value. It is handed to
            // BuildTreeCategories together with every loaded category.
            string category = component.GetValueAs<string>("CategoryCode", "Catalog");
            List<CategoryTreeItemModel> cat = TelvoFen.Shared.Models.TreeCategoryModel.ConvertTo(_catalog.BuildTreeCategories(categories, category)).ToList();
            // The tree message uses the component's Id as its message name.
            _messagingCenter.Send<object, List<CategoryTreeItemModel>>(this, component.Id, cat);
            // No Refresh is called after this update.
            SetProperty("Categories", categories?.Select(cat => new SelectItemModel() { Code = cat.CategoryCode, DisplayName = cat.CategoryName}).ToList(), component);

        });
       
    }

    /// <summary>
    /// Writes Title on the component captured by StartService and refreshes its properties.
    /// </summary>
    public void SetTitle(string title)
    {
        if (_component is null)
            return;

        SetProperty<string>("Title", title, _component);
        _component.Refresh("Properties");
    }
}

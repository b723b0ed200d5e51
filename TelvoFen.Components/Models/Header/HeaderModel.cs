/*
 * Header settings for app and web layouts. Texts, menu names, flags and categories come from
 * GetProperty with the passed fallback. Menu item lists, most-viewed products and the category
 * tree are plain settable properties. Menu alignment becomes a CSS class through
 * ClassNamesConverter.
 */
using TelvoFen.Components.Models.Category;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.Base;
using TelvoFen.Components.Enum;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Converters;
using TelvoFen.Components.Extensions;

namespace TelvoFen.Components.Models.Header;

/// <summary>
/// Represents the model for the header section of the application.
/// </summary>
public class HeaderModel : BaseComponent
{
    public string CatalogTitle => GetProperty<string>("Catálogo");
    public string AppMenuComponentType => GetProperty<string>(string.Empty);
    public string WebMenuComponentType => GetProperty<string>(string.Empty);
    public string AppMenuName => GetProperty<string>(string.Empty);
    public string WebMenuName => GetProperty<string>(string.Empty);
    public string AllCategoryTitle => GetProperty<string>("Todas");
    /// <summary>
    /// The category filter and most-viewed products default to shown (true), while HideShare and
    /// HideSearch default to false.
    /// </summary>
    public bool ShowFilterByCategory => GetProperty<bool>(true);
    public string BusinessLogo => GetProperty<string>(string.Empty);
    public string BusinessName => GetProperty<string>(string.Empty);
    public string Title => GetProperty<string>(string.Empty);
    public string PlaceholderSearch => GetProperty<string>(string.Empty);
    public string HelloLabel => GetProperty<string>(string.Empty);
    public string MyAccountHelloLabel => GetProperty<string>(string.Empty);
    public string LoginLabel => GetProperty<string>(string.Empty);
    public string CartTitle => GetProperty<string>(string.Empty);
    /// <summary>
    /// The new() fallback is evaluated inside the getter, so a fresh empty list is allocated on
    /// every read.
    /// </summary>
    public List<SelectItemModel> Categories => GetProperty<List<SelectItemModel>>(new());
    public string MostViewedProductsTitle => GetProperty<string>(string.Empty);
    public string MenuTitle => GetProperty<string>(string.Empty);
    public string DeliveryConditions => GetProperty<string>(string.Empty);
    public bool ShowMostViewedProducts => GetProperty<bool>(true);
    public TextAlignment MenuHorizontalAlign => GetProperty<TextAlignment>(TextAlignment.Left);
    /// <summary>
    /// Uses the menu-specific ConvertMenuHorizontalAlign rather than the ConvertHorizontalAlign
    /// used by the other models.
    /// </summary>
    public string HorizontalAlignCssClass => ClassNamesConverter.ConvertMenuHorizontalAlign(MenuHorizontalAlign);
    /// <summary>
    /// These four lists are not read through GetProperty; they stay null until a caller assigns
    /// them.
    /// </summary>
    public IList<MenuItems> AppMenuItems { get; set; }
    public IList<MenuItems> WebMenuItems { get; set; }
    public IList<ProductModel> MostViewedProducts { get; set; }
    public IList<CategoryTreeItemModel> TreeCategories { get; set; }
    public bool HideShare => GetProperty<bool>(false);
    public bool HideSearch => GetProperty<bool>(false);
}

/*
 * Settings for a single product card. Text, button, image, thumbnail and visibility options come
 * from GetProperty with the passed fallbacks. The displayed Product is set separately from
 * InitProduct, which GetProperty supplies with a null fallback. Title alignment is converted to a
 * CSS class.
 */
using System.Linq.Expressions;

using TelvoFen.Components.Base;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Converters;
using TelvoFen.Components.PartialViews.Product.Design;

namespace TelvoFen.Components.Models.Product;


/// <summary>
/// Represents the model for a product card, including image and title elements and settings for the product card display.
/// </summary>
public class ProductCardModel : BaseComponent, ITextHorizontalAlignmentElement, IProductCardSettings
{
    protected ProductModel? Product { get; set; }
    protected ProductModel? InitProduct => GetProperty<ProductModel>(null);
    protected string Title => GetProperty<string>(String.Empty);
    protected string ButtonType => GetProperty<string>(String.Empty);
    protected string MoreTitle => GetProperty<string>(String.Empty);
    public TextAlignment TitleAlignment => GetProperty<TextAlignment>(TextAlignment.Left);
    public int RoundedImage => GetProperty<int>(0);
    protected string ButtonStyle => GetProperty<string>("mc-btn-primary");
    public string ProductCode => GetProperty<string>(String.Empty);
    public string StretchImage => GetProperty<string>(String.Empty);
    public string ProductCardBackground => GetProperty<string>(String.Empty);
    public bool ShowProductName => GetProperty<bool>(false);
    public bool HideTitle => GetProperty<bool>(false);
    public bool ShowPrice => GetProperty<bool>(false);
    public bool ThumbnailImage => GetProperty<bool>(false);
    public bool ShowDiscount => GetProperty<bool>(false);
    public bool ShowWishListIcon => GetProperty<bool>(false);
    /// <summary>
    /// Falls back to -1 rather than 0, unlike the other numeric settings.
    /// </summary>
    public int ThumbnailSize => GetProperty<int>(-1);
    /// <summary>
    /// Passes the full type name of the Default design type as fallback, so the card style is held
    /// as a type name string.
    /// </summary>
    public string CardStyle => GetProperty(typeof(Default).FullName);
    protected string HorizontalAlignCssClass => ClassNamesConverter.ConvertHorizontalAlign(TitleAlignment);
}

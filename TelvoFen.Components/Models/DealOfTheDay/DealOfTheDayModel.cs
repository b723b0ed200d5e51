/*
 * Abstract base for deal-of-the-day components: display settings are read from the inherited
 * GetProperty with the passed value as fallback, while the featured Product is a plain settable
 * property. The title alignment is turned into a CSS class through ClassNamesConverter.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.Models.Product;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Enum;
using TelvoFen.Components.Converters;

namespace TelvoFen.Components.Models.DealOfTheDay;

public abstract class DealOfTheDayModel : BaseComponent, ITextHorizontalAlignmentElement, IProductCardSettings
{
    protected string DealOfTheDayTitle => GetProperty<string>(string.Empty);
    protected string MoreTitle => GetProperty<string>(string.Empty);
    /// <summary>
    /// Not read through GetProperty, so it stays null until assigned.
    /// </summary>
    protected ProductModel Product { get; set; }
    public TextAlignment TitleAlignment => GetProperty<TextAlignment>(TextAlignment.Left);
    public int RoundedImage => GetProperty<int>(0);
    /// <summary>
    /// Passes mc-btn-primary as its default, the only non-empty string default in this model.
    /// </summary>
    protected string ButtonStyle => GetProperty<string>("mc-btn-primary");
    public string StretchImage => GetProperty<string>(string.Empty);
    public bool ShowProductName => GetProperty<bool>(false);
    public bool ShowPrice => GetProperty<bool>(false);
    public bool ShowDiscount => GetProperty<bool>(false);
    public bool ShowWishListIcon => GetProperty<bool>(false);
    protected string HorizontalAlignCssClass => ClassNamesConverter.ConvertHorizontalAlign(TitleAlignment);
}

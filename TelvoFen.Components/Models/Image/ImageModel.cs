/*
 * Image component settings. Source, alt text, fit, stretch, clipping, alignment, positions and
 * responsive sources come from GetProperty, as do an overlay title with up to three subtitles and
 * a button. Blur and radius numbers become CSS class names, and private helpers map alignment
 * enums to class strings.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.Models.Image;

/// <summary>
/// Represents the model for an image component.
/// </summary>
public class ImageModel : BaseComponent
{
    protected string UrlImage => GetProperty<string>(string.Empty);
    protected string Alt => GetProperty<string>(string.Empty);
    protected string AlignClass => GetProperty<string>(string.Empty);
    protected FitImage FitImage => GetProperty<FitImage>(FitImage.Auto);
    protected StretchImage Stretch => GetProperty<StretchImage>(StretchImage.None);
    protected ClipStyles ClipStyle => GetProperty<ClipStyles>(ClipStyles.None);
    protected VerticalAligns VerticalAlign => GetProperty<VerticalAligns>(VerticalAligns.None);
    protected HorizontalAligns HorizontalAlign => GetProperty<HorizontalAligns>(HorizontalAligns.None);
    protected int VerticalPosition => GetProperty<int>(0);
    protected int HorizontalPosition => GetProperty<int>(0);
    protected int RoundedImage => GetProperty<int>(0);
    /// <summary>
    /// The fallback list is built inside the getter, so it is allocated again on every read.
    /// </summary>
    protected List<ImageSources> ImageSources => GetProperty<List<ImageSources>>(new List<ImageSources>());
    public TitleStyles ImageTitleStyle => GetProperty<TitleStyles>(TitleStyles.Default);
    public HorizontalAligns ImageTitleHorizontalAlign => GetProperty<HorizontalAligns>(HorizontalAligns.None);
    public VerticalAligns ImageTitleVerticalAlign => GetProperty<VerticalAligns>(VerticalAligns.None);
    public string ImageTitle => GetProperty<string>(String.Empty);
    public string ImageSubtitle => GetProperty<string>(String.Empty);
    public string ImageSubtitle2 => GetProperty<string>(String.Empty);
    public string ImageSubtitle3 => GetProperty<string>(string.Empty);
    public string ButtonHref => GetProperty<string>(String.Empty);
    public string ButtonTarget => GetProperty<string>(String.Empty);
    public string ButtonTitle => GetProperty<string>(String.Empty);
    public int BackDropBlur => GetProperty<int>(0);
    public int BorderRadius => GetProperty<int>(0);

    /// <summary>
    /// Builds the class from the number, e.g. BackDropBlur 3 gives bb-x3; the default 0 gives
    /// bb-x0, so the string is never empty.
    /// </summary>
    public string BackDropBlurClass => $"bb-x{BackDropBlur}";
    public string BorderRadiusClass => $"br-x{BorderRadius}";
    /// <summary>
    /// Joins both classes with a space; with blur 3 and radius 2 the result is bb-x3 br-x2.
    /// </summary>
    public string TitleClass => BackDropBlurClass + " " + BorderRadiusClass;

    /// <summary>
    /// Only Center and Right produce a class; any other value, including None, gives an empty
    /// string.
    /// </summary>
    private string GetHorizontalClassName(HorizontalAligns align)
    {
        return align switch
        {
            HorizontalAligns.Center => "halign-center",
            HorizontalAligns.Right => "halign-right",
            _ => string.Empty
        };
    }

    /// <summary>
    /// Mirrors the horizontal helper: Center and Bottom map to classes, and any other value,
    /// including None, maps to an empty string.
    /// </summary>
    private string GetVerticalClassName(VerticalAligns align)
    {
        return align switch
        {
            VerticalAligns.Center => "valign-center",
            VerticalAligns.Bottom => "valign-bottom",
            _ => string.Empty
        };
    }
}

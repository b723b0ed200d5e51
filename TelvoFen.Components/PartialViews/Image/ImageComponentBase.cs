/*
 * Turns the image settings inherited from ImageModel into CSS class strings and an inline
 * object-position style. Every property is recomputed from the current settings each time it is
 * read. ClassNames joins the fit, stretch and clip classes, and AlignImageClass joins the two
 * alignment classes. Trim removes the spaces left at the edges when a part is empty.
 */
using TelvoFen.Components.Enum;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Image;

namespace TelvoFen.Components.PartialViews.Image;

public class ImageComponentBase : ImageModel
{
    public string FitImageClass => GetFitClassName();
    public string StretchImageClass => GetStretchImageClassName();
    public string ClipStyleClass => GetClipStyleClass();
    /// <summary>
    /// A nonzero value of 4 gives "radius-x4"; zero gives no class.
    /// </summary>
    public string RoundedImageClass => RoundedImage switch
    {
        not 0 => $"radius-x{RoundedImage}",
        _ => string.Empty
    };
    public string VerticalAlignClass => GetVerticalAlignClass();
    public string HorizontalAlignClass => GetHorizontalAlignClass();
    public string ClassNames => $"{FitImageClass} {StretchImageClass} {ClipStyleClass}".Trim();
    public string AlignImageClass => $"{VerticalAlignClass} {HorizontalAlignClass}".Trim();
    /// <summary>
    /// Any value other than None becomes "img-clip-" followed by the enum member name in lower
    /// case.
    /// </summary>
    private string GetClipStyleClass() => ClipStyle switch
    {
        ClipStyles.None => string.Empty,
        _ => $"img-clip-" + ClipStyle.ToString().ToLower()
    };
    public string Styles => GetStyles();

    private string GetStyles()
    {
        // The style is dropped only when both positions are negative. If just one is negative it
        // is still written, so 50 and -1 give "object-position:50% -1%;".
        if (VerticalPosition < 0 && HorizontalPosition < 0)
        {
            return string.Empty;
        }

        return $"object-position:{HorizontalPosition}% {VerticalPosition}%;";
    }

    private string GetStretchImageClassName() => Stretch switch
    {
        StretchImage.Contain => "stretch-contain ",
        StretchImage.Cover => "stretch-cover ",
        _ => string.Empty,
    };
    /// <summary>
    /// Any value other than Width or Height falls back to "ajust-auto", so ClassNames always holds
    /// a fit class.
    /// </summary>
    private string GetFitClassName() => FitImage switch
    {
        FitImage.Width => "ajust-width",
        FitImage.Height => "ajust-height ",
        _ => "ajust-auto"
    };

    /// <summary>
    /// Unlisted values give an empty string, so AlignImageClass can be empty.
    /// </summary>
    private string GetVerticalAlignClass() => VerticalAlign switch
    {
        VerticalAligns.Top => "image-valign-top",
        VerticalAligns.Center => "image-valign-center",
        VerticalAligns.Bottom => "image-valign-bottom",
        _ => string.Empty,
    };
    private string GetHorizontalAlignClass() => HorizontalAlign switch
    {
        HorizontalAligns.Right => "image-halign-right",
        HorizontalAligns.Center => "image-halign-center",
        HorizontalAligns.Left => "image-halign-left",
        _ => string.Empty,
    };
}

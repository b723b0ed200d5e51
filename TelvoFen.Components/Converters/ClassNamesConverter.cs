/*
 * Each method maps an enum value to a fixed class name with a switch expression. Any other value,
 * including an undefined enum value, falls to the start, left or none class. The two-argument
 * overload picks flex justification for vertical text and text alignment otherwise.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.Converters;

/// <summary>
/// Turns the alignment, orientation and decoration settings of the CMS models into CSS class names.
/// </summary>
public static class ClassNamesConverter
{
    public static string ConvertHorizontalAlign(TextAlignment alignment) => alignment switch
    {
        TextAlignment.Center => "text-center",
        TextAlignment.Right => "text-end",
        _ => "text-start",
    };

    /// <summary>
    /// Example: Right with Vertical gives justify-content-end, while Right with any other
    /// orientation gives text-end.
    /// </summary>
    public static string ConvertHorizontalAlign(TextAlignment alignment, TextOrientations orientation) =>
        orientation == TextOrientations.Vertical ? ConvertFlexHorizontalAlign(alignment) : ConvertHorizontalAlign(alignment);

    public static string ConvertFlexHorizontalAlign(TextAlignment alignment) => alignment switch
    {
        TextAlignment.Center => "justify-content-center",
        TextAlignment.Right => "justify-content-end",
        _ => "justify-content-start",
    };

    public static string ConvertMenuHorizontalAlign(TextAlignment alignment) => alignment switch
    {
        TextAlignment.Center => "menu-align-center",
        TextAlignment.Right => "menu-align-right",
        _ => "menu-align-left",
    };

    public static string ConvertTextOrientation(TextOrientations orientation) =>
        orientation == TextOrientations.Vertical ? "text-vertical" : "text-horizontal";

    public static string ConvertTextDecoration(TextDecorations decoration) => decoration switch
    {
        TextDecorations.Underline => "text-decoration-underline",
        TextDecorations.LineThrough => "text-decoration-line-through",
        TextDecorations.Overline => "text-decoration-overline",
        _ => "text-decoration-none",
    };
}

/*
 * None is 0 and therefore the default; the decorations follow in order.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum TextDecorations
    {
        None,
        Underline,
        LineThrough,
        Overline,
    }
}

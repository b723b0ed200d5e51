/*
 * Uses HorizontalAligns, whose default is None, unlike TextAlignment, whose default is Left.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.ElementProperties
{
    public interface ITextAlignmentElement
    {
        HorizontalAligns HorizontalAlign { get; set; }
    }
}

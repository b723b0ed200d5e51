/*
 * Settable alignment typed as TextAlignment, whose default value is Left.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.ElementProperties
{
    public interface IMenuAlignmentElement
    {
        TextAlignment HorizontalAlign { get; set; }
    }
}

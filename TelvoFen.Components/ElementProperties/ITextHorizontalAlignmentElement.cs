/*
 * Read-only TitleAlignment typed as TextAlignment, whose default value is Left.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.ElementProperties
{
    public interface ITextHorizontalAlignmentElement
    {
        TextAlignment TitleAlignment { get; }
    }
}

/*
 * Declared internal, so only types in this assembly can see or implement it.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Components.ElementProperties
{
    internal interface ITextOrientation
    {
        TextOrientations TextOrientation { get; }
    }
}

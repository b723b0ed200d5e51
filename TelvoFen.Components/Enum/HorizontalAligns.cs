/*
 * None is 0, so an unset value is None rather than Left.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum HorizontalAligns
    {
        None,
        Left,
        Center,
        Right,
    }
}

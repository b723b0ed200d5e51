/*
 * None is 0, so an unset value is None rather than Top.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum VerticalAligns
    {
        None,
        Top,
        Center,
        Bottom,
    }
}

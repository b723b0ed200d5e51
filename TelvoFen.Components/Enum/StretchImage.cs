/*
 * None is 0 and therefore the default; Contain and Cover follow.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum StretchImage
    {
        None,
        Contain,
        Cover,

    }
}

/*
 * Has no None member, so default(TextAlignment) is Left.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}

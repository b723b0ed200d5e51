/*
 * Text element tags; Label is 0 and therefore the default.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum TagNames
    {
        Label,
        P,
        H1,
        H2,
        H3,
        H4,
        H5,
        H6,
    }
}

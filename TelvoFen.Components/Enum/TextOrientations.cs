/*
 * Horizontal is 0, so it is the default orientation.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum TextOrientations
    {
        Horizontal,
        Vertical,
    }
}

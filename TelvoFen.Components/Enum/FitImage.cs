/*
 * Image fitting mode; Auto is 0, so it is the default value.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum FitImage
    {
        Auto,
        Width,
        Height,
    }
}

using System;

namespace TelvoFen.Components.Enum
{
    public enum Platforms
    {
        WEB,
        APP,
        SERVER,

    }
}

/*
 * Aliases share values (MAUI and Mobile equal APP), so Enum.Parse accepts any alias, but ToString
 * may print any of an aliased value's names.
 */
using System;

namespace TelvoFen.Components.Enum
{
    public enum Platforms
    {
        WEB,
        APP,
        SERVER,
        Web = WEB,
        BROWSER = WEB,
        App = APP,
        MAUI = APP,
        Mobile = APP,
        Server = SERVER,

    }
}

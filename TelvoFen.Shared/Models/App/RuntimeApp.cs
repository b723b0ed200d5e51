/*
 * Holds the current business id, platform and host address for the running app behind IRuntimeApp.
 */
using TelvoFen.Components.Enum;
using TelvoFen.Shared.Services;
using System;

namespace TelvoFen.Shared.Models.App
{
    public class RuntimeApp : IRuntimeApp
    {
        public string BusinessId { get; set; }
        public Platforms Platform { get; set; }
        public Uri HostEnvironment { get; set; }
    }
}

/*
 * Holds the business id, platform and host environment URI as settable values.
 */
using TelvoFen.Components.Enum;

namespace TelvoFen.Shared.Services;

public interface IRuntimeApp
{
    string BusinessId { get; set; }
    Platforms Platform { get; set; }
    Uri HostEnvironment { get; set; }
}

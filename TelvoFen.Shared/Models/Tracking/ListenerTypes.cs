/*
 * Defines the constant event name for a status change.
 */
namespace TelvoFen.Shared.Models.Tracking
{
    public class ListenerTypes
    {
        public const string StatusChanged = "STATUSCHANGED";
    }
}

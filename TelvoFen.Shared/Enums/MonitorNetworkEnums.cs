/*
 * Network status values, referenced as MonitorNetworkEnums.StatusTypes.ONLINE or OFFLINE.
 */
namespace TelvoFen.Shared.Enums
{
    public class MonitorNetworkEnums
    {
        public enum StatusTypes
        {
            ONLINE,
            OFFLINE,
            Online = ONLINE,
            Connected = ONLINE,
            Disconnected = OFFLINE
        }
    }
}

/*
 * Pairs a cached value with the time it was stored; CacheStrategyService measures entry age from
 * it.
 */
using TelvoFen.Shared.Services.Sync.Model;

namespace TelvoFen.Shared.Services
{
    public class CacheItem
    {
        public object Data { get; }
        public DateTime Timestamp { get; }

        public CacheItem(object data, DateTime expiration)
        {
            Data = data;
            Timestamp = expiration;
        }
    }
}

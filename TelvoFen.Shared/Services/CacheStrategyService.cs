/*
 * Keeps an in-memory dictionary of responses keyed by URI plus the request data's hash code and,
 * per call, either returns a stored value or runs a caller-supplied fetch.
 * RetrieveFromCacheOrFetch builds the key and asks IsCacheValid whether a fresh entry exists. If
 * none does, it calls the fallback and stores the value when the returned flag is true. Entries
 * last as long as the service instance and are only overwritten.
 */
using TelvoFen.Shared.Services.Sync.Model;

namespace TelvoFen.Shared.Services
{
    public class CacheStrategyService
    {
        private readonly Dictionary<string, CacheItem> _cache;

        public CacheStrategyService()
        {
            _cache = new Dictionary<string, CacheItem>();
        }

        /// <summary>
        /// The fallback is always called with (false, null) and returns the value plus a flag
        /// saying whether it may be cached. Any exception, including one from a null fallback,
        /// makes the method return null.
        /// </summary>
        public async Task<object> RetrieveFromCacheOrFetch(string uri, object data = default, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null, Func<(bool isFromCache, object value), Task<(object, bool)>> fallback = null)
        {
            try
            {
                if (cacheStrategy == CacheStrategy.NoCache)
                {
                    return (await fallback(new(false, null))).Item1;
                }

                var cacheKey = GenerateCacheKey(uri, data);
                // A missing or expired entry means a fetch. Example: with a 5-minute duration, an
                // entry stored 6 minutes ago is fetched again and, if the flag is true,
                // overwritten.
                if (!IsCacheValid(cacheKey, cacheDuration))
                {
                    var (value, flag) = await fallback(new(false, null));
                    
                    if (flag)
                    {
                        SaveIntoCache(uri, data, value, cacheStrategy, cacheDuration);
                    }

                    return value;
                }

                if (_cache.ContainsKey(cacheKey))
                {
                    return _cache[cacheKey].Data;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private object FromCache<T>(string uri, object data, CacheStrategy cacheStrategy, TimeSpan? cacheDuration)
        {
            if (cacheStrategy == CacheStrategy.TimeBasedCache) return GetTimeBasedCache(uri, data, cacheDuration);
            return null;
        }

        private object GetTimeBasedCache(string uri, object data, TimeSpan? cacheDuration)
        {
            var cacheKey = GenerateCacheKey(uri, data);

            if (IsCacheValid(cacheKey, cacheDuration) && _cache.ContainsKey(cacheKey))
            {
                return _cache[cacheKey].Data;
            }
            return null;
        }

        private void SaveIntoCache(string uri, object dataParameters, object response, CacheStrategy cacheStrategy, TimeSpan? cacheDuration)
        {
            var cacheKey = GenerateCacheKey(uri, dataParameters);
            if (_cache.ContainsKey(cacheKey))
            {
                _cache[cacheKey] = new CacheItem(response, DateTime.Now);
                return;
            }

            _cache.Add(cacheKey, new CacheItem(response, DateTime.Now));
        }

        private string GenerateCacheKey(string uri, object data)
        {
            // Example: uri "api/menu" with data whose hash code is 42 gives "api/menu-42", and
            // null data gives just "api/menu". Objects that don't override GetHashCode produce the
            // same key only for the same instance.
            return uri + (data != null ? $"-{data?.GetHashCode()}" : string.Empty);
        }

        private bool IsCacheValid(string cacheKey, TimeSpan? cacheDuration)
        {
            if (!_cache.ContainsKey(cacheKey)) return false;

            var item = _cache[cacheKey];

            // Without a duration, an existing entry never expires.
            if (cacheDuration.HasValue)
            {
                var timeElapsed = DateTime.Now - item.Timestamp;
                return timeElapsed <= cacheDuration;
            }

            return true;
        }

    }
}

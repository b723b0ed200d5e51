/*
 * Key/value storage with an in-memory cache in front of the LocalStorageTable SQLite table, with
 * values stored as JSON. Reads check the cache first and fill it from the database on a miss.
 * Writes update the cache at once and then the database. Deletes are queued as a chain of
 * background tasks, and writes wait for that chain, so an earlier delete cannot erase a later
 * write.
 */
using AppStore_40.Persistence.Model;
using AppStore_40.Persistence.Sqlite;
using Microsoft.JSInterop;
using TelvoFen.Shared.Contanst;
using TelvoFen.Shared.Encrypt;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using System.Collections.Concurrent;
using System.Text.Json;

namespace AppStore_40.Services
{
    public class LocalStorageService : ILocalStorageService
    {
        /// <summary>
        /// Holds deserialized values by key; entries are removed only through RemoveItemAsync.
        /// </summary>
        ConcurrentDictionary<string, object> CacheStorage { get; set; } = new();
        SqliteConnectionService _sqliteConnectionService;
        CompressUtil _compressUtil;
        IJSRuntime _jSRuntime;
        /// <summary>
        /// Tail of the delete chain. It starts completed, so the first write does not wait.
        /// </summary>
        Task _pendingDelete = Task.CompletedTask;

        public LocalStorageService(IJSRuntime jSRuntime, SqliteConnectionService sqliteConnectionService,CompressUtil compressUtil)
        {
            _sqliteConnectionService = sqliteConnectionService;
            _compressUtil = compressUtil;
            _jSRuntime = jSRuntime as IJSInProcessRuntime ?? jSRuntime;
        }

        /// <summary>
        /// A missing row yields an empty string, which fails to deserialize, so the caller gets
        /// default(T) and nothing is cached. A cached value of a different type also ends in
        /// default, because the cast throws.
        /// </summary>
        public async Task<T> GetItemAsync<T>(string key, bool protectLocalStorage = false, bool compressData = false)
        {
            T value;
            try
            {
                if (CacheStorage.ContainsKey(key))
                {
                    var valueCacheStorage = (T)CacheStorage[key];
                    return valueCacheStorage;
                }
                {
                    // Must come before GetDBValue, which uses the shared connection without
                    // initializing it.
                    await _sqliteConnectionService.InitAsync();
                    var data = await GetDBValue(key);
                    value = JsonSerializer.Deserialize<T>(data, SerializerOption.Default);
                    var result = (T)CacheStorage.Upsert(key, value);
                    return result;
                }
            }
            catch (Exception ex)
            {
                return default;
            }
        }

        /// <summary>
        /// Returns at once. The cache entry is removed synchronously, and the database delete runs
        /// later, after every earlier queued delete.
        /// </summary>
        public void RemoveItemAsync(string key, bool protectLocalStorage = false, bool compressData = false)
        {
           
            if (CacheStorage.ContainsKey(key))
            {
                CacheStorage.TryRemove(key, out _);
            }

            ////Unwait tasks
            var previousDelete = _pendingDelete;
            // Each delete awaits the previous one, so deletes reach the database in call order.
            // Errors are swallowed, so a failed delete does not block later ones.
            _pendingDelete = Task.Run(async () =>
            {
                try
                {
                    await previousDelete;
                    await _sqliteConnectionService.InitAsync();
                    await _sqliteConnectionService.GetConnection().Table<LocalStorageTable>().DeleteAsync(c => c.Name == key);
                }
                catch (Exception ex)
                {

                }
            });


        }

        /// <summary>
        /// The cache is updated first so immediate reads see the new value. Awaiting the delete
        /// chain puts the write after queued deletes: RemoveItemAsync("a") followed by SetItem("a",
        /// x) leaves the row holding x. Errors are only logged.
        /// </summary>
        public async Task SetItem<T>(string key, T data, bool protectLocalStorage = false,
            bool compressData = false)
        {
            try
            {
                await _sqliteConnectionService.InitAsync();

                CacheStorage.Upsert(key, data);
                await _pendingDelete;
                await SetDBValue(key, data);
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error SetItem {key} {ex}");
            }
        }

        public async Task<string> GetDBValue(string name)
        {
            var item = await _sqliteConnectionService.GetConnection().Table<LocalStorageTable>().FirstOrDefaultAsync(c => c.Name == name);

            return item?.Value ?? string.Empty;
        }


        /// <summary>
        /// Upsert by primary key Name: insert when no row exists, otherwise replace its Value.
        /// InitAsync must already have run.
        /// </summary>
        public async Task SetDBValue<T>(string name, T value)
        {
            var conn = _sqliteConnectionService.GetConnection();
            var dataString = JsonSerializer.Serialize(value, SerializerOption.Default);

            var item = await conn.Table<LocalStorageTable>().FirstOrDefaultAsync(c => c.Name == name);
            if (item is null)
            {
                await conn.InsertAsync(new LocalStorageTable { Name = name, Value = dataString });
            }
            else
            {
                await conn.UpdateAsync(new LocalStorageTable { Name = name, Value = dataString });
            }

        }

        private int[] GetKey()
        {
            return EncryptProvider.HiddenKey;
        }

        /// <summary>
        /// Lists only the keys currently cached, not every key stored in the database.
        /// </summary>
        public List<string> GetCacheKeys()
        {
            return CacheStorage?.Select(c => c.Key)?.Distinct()?.ToList() ?? new List<string>();
        }
    }
}

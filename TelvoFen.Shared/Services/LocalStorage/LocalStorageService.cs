/*
 * Wraps browser local storage through JavaScript interop, with an in-memory dictionary in front of
 * it. Reads hit the dictionary first, fall back to JavaScript only on a miss, then decompress or
 * JSON-deserialize the string and keep the result in the dictionary. Writes update the dictionary
 * at once and pass the JavaScript write to TimerUtils.InvokeAsync with a four-second span, and
 * that write happens only if the cached entry is still the same object. Protected entries use
 * separate JavaScript functions that also receive the key array from GetKey.
 */
namespace TelvoFen.Shared.Services.LocalStorage;
using TelvoFen.Shared.Contanst;
using TelvoFen.Shared.Encrypt;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Utils;
using Microsoft.JSInterop;
using System.Collections.Concurrent;
using System.Text.Json;
using TelvoFen.Components.Utils;

public class LocalStorageService : ILocalStorageService
{
    /// <summary>
    /// Shared by reads, writes and removes; it lets a value set by SetItem be seen by GetItemAsync
    /// before the deferred write reaches storage.
    /// </summary>
    private ConcurrentDictionary<string, object> CacheStorage { get; set; } = new ConcurrentDictionary<string, object>();
    private CompressUtil _compressUtil;
    private IJSRuntime _jSRuntime;

    public LocalStorageService(IJSRuntime jSRuntime, CompressUtil compressUtil)
    {
        this._compressUtil = compressUtil;
        this._jSRuntime = jSRuntime is IJSInProcessRuntime ? (IJSInProcessRuntime)jSRuntime : jSRuntime;
    }

    public async Task<T> GetItemAsync<T>(string key, bool protectLocalStorage = false, bool compressData = false)
    {
        try
        {
            string? itemValue = null;

            if (CacheStorage.ContainsKey(key))
            {
                // The cast throws if the cached object is not a T, and the catch below turns that
                // into default.
                return (T) CacheStorage[key];
            }

            if (protectLocalStorage)
            {
                itemValue = await _jSRuntime.InvokeAsync<string?>("dataSyncLocalStorage.getEncryptedString", key, GetKey()).ConfigureAwait(false);
            }
            else
            {
                itemValue = await _jSRuntime.InvokeAsync<string?>("dataSyncLocalStorage.getString", key).ConfigureAwait(false);
            }


            // A missing or empty stored string returns default and is not cached, so the next call
            // asks JavaScript again.
            if (string.IsNullOrEmpty(itemValue))
            {
                return default;
            }

            T data = compressData ? await this._compressUtil.DeCompressAsync<T>(this._jSRuntime, itemValue).ConfigureAwait(false) :
           System.Text.Json.JsonSerializer.Deserialize<T>(itemValue, SerializerOption.Default);

            return (T)CacheStorage.Upsert(key, data);
        }
        catch (Exception ex)
        {

            Console.WriteLine($"Error GetItemAsync {key} {ex}");
            return default;
        }

    }

    public Task SetItem<T>(string key, T data, bool protectLocalStorage = false, bool compressData = false)
    {
        CacheStorage.Upsert(key, data);

        return TimerUtils.InvokeAsync(TimeSpan.FromSeconds(4), async _ => TaskExecutor.RunAsync(async () =>
        {
            string localStorageData = await this.GetData(data, compressData).ConfigureAwait(false);

            // Skips the write when the key was removed or set to another object since SetItem ran,
            // so the latest SetItem or RemoveItem for a key wins.
            if (!CacheStorage.TryGetValue(key, out var currentData) || !Equals(currentData, data))
            {
                return;
            }

            if (protectLocalStorage)
            {
                await _jSRuntime.InvokeVoidAsync("dataSyncLocalStorage.setEncryptedString", key, localStorageData, GetKey()).ConfigureAwait(false);
                return;
            }

            await _jSRuntime.InvokeVoidAsync("dataSyncLocalStorage.setString", key, localStorageData).ConfigureAwait(false);

        }, () => { }), key, this);

    }

    private async Task<string> GetData<T>(T data, bool compressData)
    {
        string jsonData = System.Text.Json.JsonSerializer.Serialize(data, SerializerOption.Default);

        return compressData ? await CompressUtil.Compress(_jSRuntime, jsonData).ConfigureAwait(false) : jsonData;
    }

    /// <summary>
    /// Returns void: the JavaScript delete is started and its task discarded, so the method returns
    /// before storage changes.
    /// </summary>
    public void RemoveItemAsync(string key, bool protectLocalStorage = false, bool compressData = false)
    {
        if (CacheStorage.ContainsKey(key))
        {
            CacheStorage.TryRemove(key, out _);
        }

        if (protectLocalStorage)
        {
            _ = _jSRuntime.InvokeVoidAsync("dataSyncLocalStorage.deleteEncrypted", key, GetKey());
            return;
        }

        _ = _jSRuntime.InvokeVoidAsync("dataSyncLocalStorage.delete", key);
    }



    public List<string> GetCacheKeys()
    {
        // Returns a snapshot list, so later cache changes do not alter it.
        return CacheStorage?.Select(c => c.Key)?.Distinct()?.ToList() ?? new List<string>();
    }

    private int[] GetKey()
    {
        return EncryptProvider.HiddenKey;
    }
}

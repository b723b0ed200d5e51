/*
 * Keeps stored values in memory as the objects given, and ignores the protect and compress flags.
 * A read returns default when the key is missing or when the stored object isn't of the requested
 * type, so no conversion happens between types.
 */
using System.Collections.Concurrent;
using TelvoFen.Shared.Services;

namespace Store.Tests.Fakes;

/// <summary>The browser's local storage edge, kept in memory (as LocalStorageService's own cache returns it).</summary>
public class FakeLocalStorage : ILocalStorageService
{
    public ConcurrentDictionary<string, object> Items { get; } = new();

    public Task<T> GetItemAsync<T>(string key, bool protectLocalStorage = false, bool compressData = false) =>
        Task.FromResult(Items.TryGetValue(key, out var value) && value is T item ? item : default);

    public Task SetItem<T>(string key, T data, bool protectLocalStorage = false, bool compressData = false)
    {
        Items[key] = data;
        return Task.CompletedTask;
    }

    public void RemoveItemAsync(string key, bool protectLocalStorage = false, bool compressData = false) => Items.TryRemove(key, out _);

    public List<string> GetCacheKeys() => Items.Keys.ToList();
}

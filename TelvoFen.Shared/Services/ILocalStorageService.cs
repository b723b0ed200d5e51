namespace TelvoFen.Shared.Services;

public interface ILocalStorageService
{
    Task<T> GetItemAsync<T>(string key, bool protectLocalStorage = false, bool compressData = false);

    /// <summary>
    /// Removes the item async.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="protectLocalStorage">if set to <c>true</c> [protect local storage].</param>
    /// <param name="compressData">if set to <c>true</c> [compress data].</param>
    void RemoveItemAsync(string key, bool protectLocalStorage = false, bool compressData = false);

    /// <summary>
    /// Sets the item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="key">The key.</param>
    /// <param name="data">The data.</param>
    /// <param name="protectLocalStorage">if set to <c>true</c> [protect local storage].</param>
    /// <param name="compressData">if set to <c>true</c> [compress data].</param>
    Task SetItem<T>(string key, T data, bool protectLocalStorage = false, bool compressData = false);

    List<string> GetCacheKeys();
}

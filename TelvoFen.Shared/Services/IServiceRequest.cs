using Microsoft.AspNetCore.Components.Forms;
using TelvoFen.Shared.Services.Sync.Model;

namespace TelvoFen.Shared.Services;

/// <summary>
///   Base  Client to manage Rest Calls
/// </summary>
public interface IServiceRequest
{
    /// <summary>
    /// Get the request response
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="uri">serrvices path</param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <param name="validateSecurityToken">error security header value</param>
    /// <param name="cacheStrategy">CacheStrategy.NoCache</param>
    /// <param name="cacheDuration">CacheDuration, default 24 horus</param>
    /// <returns></returns>
    Task<T> GetAsync<T>(string uri, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null);

    /// <summary>
    /// Get the request response
    /// </summary>
    /// <param name="uri">serrvices path</param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <param name="validateSecurityToken">error security header value</param>
    /// <param name="cacheStrategy">CacheStrategy.NoCache</param>
    /// <param name="cacheDuration">CacheDuration, default 24 horus</param>
    /// <returns></returns>
    Task<string> GetStringAsync(string uri, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null);

    /// <summary>
    /// Post request async json
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="uri">serrvices path</param>
    /// <param name="data"></param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <param name="validateSecurityToken">error security header value</param>
    /// <param name="cacheStrategy">CacheStrategy.NoCache</param>
    /// <param name="cacheDuration">CacheDuration, default 24 horus</param>
    /// <returns></returns>
    Task<T> PostAsJsonAsync<T>(string uri, object data, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null);

    /// <summary>
    /// Post the request async json as string
    /// </summary>
    /// <param name="url">serrvices path</param>
    /// <param name="data"></param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <param name="validateSecurityToken">error security header value</param>
    /// <param name="cacheStrategy">CacheStrategy.NoCache</param>
    /// <param name="cacheDuration">CacheDuration, default 24 horus</param>
    /// <returns></returns>
    Task<string> PostAsJsonStringAsync(string url, object data = null, CancellationToken? cancellationToken = null, bool validateSecurityToken = false, CacheStrategy cacheStrategy = CacheStrategy.NoCache, TimeSpan? cacheDuration = null);

    /// <summary>
    /// Uploads the file.
    /// </summary>
    /// <param name="uri">serrvices path</param>
    /// <param name="file">The file.</param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <param name="validateSecurityToken">error security header value</param>
    Task<HttpResponseMessage> UploadFile(string uri, IBrowserFile file, CancellationToken? cancellationToken = null, bool validateSecurityToken = false);
}

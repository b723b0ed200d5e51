namespace TelvoFen.Shared.Services;

public interface IBaseClient
{
    /// <summary>
    /// Get the request response
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="uri">serrvices path</param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <returns></returns>
    Task<T> GetAsync<T>(string uri, CancellationToken? cancellationToken = null);

    /// <summary>
    /// Get the request response
    /// </summary>
    /// <param name="uri">serrvices path</param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <returns></returns>
    Task<string> GetStringAsync(string uri, CancellationToken? cancellationToken = null);

    /// <summary>
    /// Post request async json
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="uri">serrvices path</param>
    /// <param name="data"></param>
    /// <param name="cancellationToken">cancellationToken</param>
    /// <returns></returns>
    Task<T> PostAsJsonAsync<T>(string uri, object data, CancellationToken? cancellationToken = null);

    /// <summary>
    /// Post JSON with a string response
    /// </summary>
    /// <param name="url">URL of the service</param>
    /// <param name="data">Object to send</param>
    /// <returns></returns>
    Task<string> PostAsJsonStringAsync(string url, object data, CancellationToken? cancellationToken = null);
}

/*
 * Stands in for the network under an HttpClient. SendAsync records each request's method, path
 * without its leading slash, flattened headers and body. It then answers from the routes set
 * through On, or with 404 when none matches. Tests read the recorded requests back through To.
 * Both routes and requests live in concurrent collections, so background calls can be recorded
 * while a test reads them.
 */
using System.Collections.Concurrent;
using System.Net;
using System.Net.Http.Json;
using System.Text;

namespace Store.Tests.Fakes;

/// <summary>The network edge: records every request and answers it from the routes a test sets.</summary>
public class FakeHttpHandler : HttpMessageHandler
{
    private readonly ConcurrentDictionary<string, Func<RecordedRequest, HttpResponseMessage>> _routes = new();

    public ConcurrentQueue<RecordedRequest> Requests { get; } = new();

    /// <summary>Answers "VERB path" and every path below it; the longest matching route wins.</summary>
    public FakeHttpHandler On(string verbAndPath, Func<RecordedRequest, HttpResponseMessage> answer)
    {
        // Setting the same verb and path again replaces the earlier answer.
        _routes[verbAndPath] = answer;
        return this;
    }

    /// <summary>
    /// This is a plain prefix match, so To("GET api/Token") also returns the GET api/Token/Validate
    /// calls.
    /// </summary>
    public List<RecordedRequest> To(string verbAndPath) =>
        Requests.Where(r => $"{r.Method} {r.Path}".StartsWith(verbAndPath)).ToList();

    /// <summary>
    /// A null value is written as JSON null typed as object.
    /// </summary>
    public static HttpResponseMessage Json(object value, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = JsonContent.Create(value, value?.GetType() ?? typeof(object)) };

    public static HttpResponseMessage Text(string value, HttpStatusCode status = HttpStatusCode.OK) =>
        new(status) { Content = new StringContent(value, Encoding.UTF8, "text/plain") };

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // Multi-valued headers are joined with commas, giving one string per header name.
        var recorded = new RecordedRequest(
            request.Method.Method,
            request.RequestUri!.AbsolutePath.TrimStart('/'),
            request.Headers.ToDictionary(h => h.Key, h => string.Join(",", h.Value)),
            request.Content == null ? null : await request.Content.ReadAsStringAsync(cancellationToken));
        Requests.Enqueue(recorded);

        var key = $"{recorded.Method} {recorded.Path}";
        // A key matches exactly or as a parent path. "GET api/Token" therefore answers "GET
        // api/Token/Validate" unless that longer key is also set, because the longest key wins.
        // Query strings never take part, since only AbsolutePath is used.
        var route = _routes.Where(r => key == r.Key || key.StartsWith(r.Key + "/"))
                           .OrderByDescending(r => r.Key.Length)
                           .Select(r => r.Value)
                           .FirstOrDefault();
        return route?.Invoke(recorded) ?? new HttpResponseMessage(HttpStatusCode.NotFound);
    }
}

public record RecordedRequest(string Method, string Path, Dictionary<string, string> Headers, string Body)
{
    /// <summary>
    /// Returns null for a header that wasn't sent. The dictionary uses the default comparer, so the
    /// name must match in case.
    /// </summary>
    public string Header(string name) => Headers.TryGetValue(name, out var value) ? value : null;
}

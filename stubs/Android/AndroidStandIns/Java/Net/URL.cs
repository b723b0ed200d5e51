// Stand-in for Java.Net.URL, Java.Net.URLConnection and Java.Net.HttpURLConnection (Mono.Android's Java binding):
// opens a URL and reads its body.
namespace Java.Net;

public class URL
{
    readonly Uri uri;

    public URL(string spec)
    {
        uri = new Uri(spec);
    }

    public URLConnection OpenConnection()
    {
        return uri.IsFile ? new URLConnection(uri) : new HttpURLConnection(uri);
    }
}

public class URLConnection
{
    readonly Uri uri;

    internal URLConnection(Uri uri)
    {
        this.uri = uri;
    }

    public Stream InputStream
    {
        get
        {
            if (uri.IsFile)
                return File.OpenRead(uri.LocalPath);

            using var client = new HttpClient();
            return new MemoryStream(client.GetByteArrayAsync(uri).GetAwaiter().GetResult());
        }
    }
}

public class HttpURLConnection : URLConnection
{
    internal HttpURLConnection(Uri uri) : base(uri)
    {
    }

    /// <summary>The body is read whole when InputStream is asked for, so no connection stays open to close.</summary>
    public void Disconnect()
    {
    }
}

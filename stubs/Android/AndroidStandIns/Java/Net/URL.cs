// Stand-in for Java.Net.URL and Java.Net.URLConnection (Mono.Android's Java binding): opens a URL and reads its body.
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
        return new URLConnection(uri);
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

/*
 * Converts objects to and from compressed strings. Compression runs in .NET as JSON, then UTF-8,
 * then GZip, then Base64, while decompression and the static string compression call JavaScript
 * functions through IJSRuntime.
 */
using Microsoft.JSInterop;
using TelvoFen.Shared.Contanst;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace TelvoFen.Shared.Services ;

public class CompressUtil
{
    private JsonSerializerOptions SerializerOptions = SerializerOption.Default;

    public async Task<string> CompressAsync<T>(T data)
    {
        using (var jsonStream = new MemoryStream())
        {
            // The GZip stream must be disposed before the buffer is read so its final block and
            // footer get written. ToArray still works on the closed MemoryStream.
            using (var zipStream = new GZipStream(jsonStream, CompressionMode.Compress))
            {
                var byteData = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(data, SerializerOptions));
                zipStream.Write(byteData, 0, byteData.Length);
            }

            return Convert.ToBase64String(jsonStream.ToArray().ToArray());
        }
    }
    public async Task<T> DeCompressAsync<T>(IJSRuntime _jSRuntime, string compressed)
    {
        // Null or empty input, and any JavaScript failure (which is logged to the console), yield
        // default(T).
        if (string.IsNullOrEmpty(compressed))
        {
            return default;
        }
        T rsult = default;
        try
        {
            rsult = await _jSRuntime.InvokeAsync<T>("mcCompress.decompress", compressed).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.ToString());
        }
        return rsult;
    }

    public static async Task<string> Compress(IJSRuntime _jSRuntime, string value)
    {
        return await _jSRuntime.InvokeAsync<string>("mcCompress.compress", value).ConfigureAwait(false);
    }
}

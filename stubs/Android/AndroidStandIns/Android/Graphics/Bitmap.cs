// Stand-in for Android.Graphics.Bitmap and Android.Graphics.BitmapFactory (Mono.Android):
// a decoded image, kept here as its encoded bytes.
namespace Android.Graphics;

public class Bitmap
{
    internal Bitmap(byte[] data)
    {
        Data = data;
    }

    public byte[] Data { get; }
}

public static class BitmapFactory
{
    /// <summary>Like Android, answers null when the stream holds nothing to decode.</summary>
    public static Bitmap? DecodeStream(Stream? stream)
    {
        if (stream is null)
            return null;

        using var memory = new MemoryStream();
        stream.CopyTo(memory);
        return memory.Length == 0 ? null : new Bitmap(memory.ToArray());
    }
}

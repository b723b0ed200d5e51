// Stand-in for AndroidX.Core.Content.ContextCompat (Xamarin.AndroidX.Core): a colour resource's value.
// The app's Resource.Color names the id; the value is read from the app's Resources/values/colors.xml,
// which the app embeds, as an APK holds its resources.
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace AndroidX.Core.Content;

public static class ContextCompat
{
    /// <summary>The colour as ARGB; #RRGGBB is opaque, as on Android.</summary>
    public static int GetColor(Context context, int id)
    {
        Assembly app = context.GetType().Assembly;
        string? name = app.GetTypes().FirstOrDefault(t => t.FullName?.EndsWith(".Resource+Color") == true)?
            .GetFields().FirstOrDefault(f => f.IsLiteral && Equals(f.GetRawConstantValue(), id))?.Name;
        string? resource = app.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith("colors.xml"));
        string? value = name is null || resource is null ? null : XDocument.Load(app.GetManifestResourceStream(resource)!)
            .Descendants("color").FirstOrDefault(c => (string?)c.Attribute("name") == name)?.Value.Trim();
        if (value is null)
            throw new ArgumentException($"No colour resource 0x{id:x8}.");

        uint argb = uint.Parse(value.TrimStart('#'), NumberStyles.HexNumber);
        return (int)(value.Length == 7 ? argb | 0xFF000000 : argb);
    }
}

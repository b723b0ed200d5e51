using System.Globalization;

namespace TelvoFen.Components.Extensions;

public static class ColorExtensions
{
    /// <summary>
    /// A theme colour (#RGB or #RRGGBB) made lighter or darker: lightness sets the HSL lightness
    /// (0 black, 1 white), darken then takes that much lightness off. A value that is not such a
    /// colour comes back as it was.
    /// </summary>
    public static string ColorScale(this string color, float? lightness, float? darken)
    {
        var hex = color?.Trim().TrimStart('#');

        if (hex?.Length == 3)
            hex = string.Concat(hex.Select(c => new string(c, 2)));

        if (hex?.Length != 6 || !int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
            return color;

        double r = ((rgb >> 16) & 0xFF) / 255d, g = ((rgb >> 8) & 0xFF) / 255d, b = (rgb & 0xFF) / 255d;
        double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b));
        double h = 0, s = 0, l = (max + min) / 2;

        if (max != min)
        {
            var d = max - min;
            s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
            h = max == r ? (g - b) / d + (g < b ? 6 : 0) : max == g ? (b - r) / d + 2 : (r - g) / d + 4;
            h /= 6;
        }

        if (lightness.HasValue)
            l = lightness.Value;

        if (darken.HasValue)
            l -= darken.Value;

        l = Math.Clamp(l, 0, 1);

        double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;

        return "#" + ToHex(HueToRgb(p, q, h + 1d / 3)) + ToHex(HueToRgb(p, q, h)) + ToHex(HueToRgb(p, q, h - 1d / 3));
    }

    private static double HueToRgb(double p, double q, double t)
    {
        if (t < 0) t += 1;
        if (t > 1) t -= 1;
        if (t < 1d / 6) return p + (q - p) * 6 * t;
        if (t < 1d / 2) return q;
        if (t < 2d / 3) return p + (q - p) * (2d / 3 - t) * 6;
        return p;
    }

    private static string ToHex(double value) => ((int)Math.Round(value * 255)).ToString("x2", CultureInfo.InvariantCulture);
}

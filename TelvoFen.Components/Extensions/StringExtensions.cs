using System.Text;

namespace TelvoFen.Components.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// PascalCase to kebab-case, as the icon font names its classes: AddressBook → address-book.
    /// </summary>
    public static string ToCssVariableName(this string value)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < value.Length; i++)
        {
            if (char.IsUpper(value[i]) && i > 0)
                builder.Append('-');
            builder.Append(char.ToLowerInvariant(value[i]));
        }
        return builder.ToString();
    }

    /// <summary>
    /// A stored image path as a URL the page can load: absolute and rooted URLs stay, a bare path gets rooted.
    /// </summary>
    public static string RebuildUrlImage(this string url)
    {
        if (string.IsNullOrWhiteSpace(url) || url.Contains("://") || url.StartsWith('/'))
            return url;
        return "/" + url;
    }
}

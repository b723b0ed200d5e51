// Stand-in for Android.OS.Bundle (Mono.Android): a string-keyed map of values.
namespace Android.OS;

public class Bundle
{
    readonly Dictionary<string, string?> values = new();

    public void PutString(string key, string? value)
    {
        values[key] = value;
    }

    public string? GetString(string key, string? defaultValue)
    {
        return values.TryGetValue(key, out var value) && value != null ? value : defaultValue;
    }
}

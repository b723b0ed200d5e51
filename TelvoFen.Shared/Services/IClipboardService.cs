namespace TelvoFen.Shared.Services;

/// <summary>
/// Service to interact with clipboard... Copy and paste let's say
/// </summary>
public interface IClipboardService
{
    ValueTask<string> ReadTextAsync();
    ValueTask WriteTextAsync(string text);
}

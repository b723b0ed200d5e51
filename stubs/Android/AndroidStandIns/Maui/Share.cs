// Stand-in for Microsoft.Maui.ApplicationModel.DataTransfer.Share on Android (Microsoft.Maui.Essentials, net10.0-android):
// opens the share sheet with a text. The net10.0 build of Essentials throws NotImplementedInReferenceAssemblyException;
// this one keeps what was handed to the share sheet, so it can be seen.
namespace Microsoft.Maui.ApplicationModel.DataTransfer;

public static class Share
{
    /// <summary>The texts handed to the share sheet, in order.</summary>
    public static List<string> Requests { get; } = new();

    public static Task RequestAsync(string text)
    {
        lock (Requests)
            Requests.Add(text);
        return Task.CompletedTask;
    }
}

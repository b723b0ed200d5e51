/*
 * Reads and writes clipboard text by calling the JS functions mcClipboard.clipboardReadText and
 * mcClipboard.navigatorWriteText, returning their ValueTask to the caller to await.
 */
using Microsoft.JSInterop;
using TelvoFen.Shared.Services;


namespace TelvoFen.Device.Utils
{
    public class ClipboardService : IClipboardService
    {
        private readonly IJSRuntime _jsRuntime;

        public ClipboardService(IJSRuntime jsRuntime)
        {
            _jsRuntime = jsRuntime;
        }

        public ValueTask<string> ReadTextAsync() =>
            _jsRuntime.InvokeAsync<string>("mcClipboard.clipboardReadText");

        public ValueTask WriteTextAsync(string text) =>
            _jsRuntime.InvokeVoidAsync("mcClipboard.navigatorWriteText", text);
    }
}

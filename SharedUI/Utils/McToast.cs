/*
 * Shows and hides toast messages by calling the JavaScript mcToasts object.
 */
using System.Threading.Tasks;
using Microsoft.JSInterop;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;

namespace SharedUI.Utils;

public class McToast : IMcToast
{
    public IJSRuntime JSRuntime { get; }

    public McToast(IJSRuntime jSRuntime)
    {
        JSRuntime = jSRuntime;
    }

    public async Task Show(string message, string icon, McToastOptions options = null)
    {
        // A null options argument is replaced by default McToastOptions, so the script always
        // receives an options object.
        await JSRuntime.InvokeVoidAsync("mcToasts.show", message, icon, options ?? new McToastOptions());
    }

    public async Task Hide()
    {
        await JSRuntime.InvokeVoidAsync("mcToasts.hide");
    }
}

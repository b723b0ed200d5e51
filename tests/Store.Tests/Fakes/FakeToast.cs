using Microsoft.JSInterop;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;

namespace Store.Tests.Fakes;

/// <summary>The UI toast edge (005 McToast draws it through JS); records what would be shown.</summary>
public class FakeToast : IMcToast
{
    public IJSRuntime JSRuntime => null;
    public List<string> Shown { get; } = new();
    public Task Hide() => Task.CompletedTask;

    public Task Show(string message, string icon, McToastOptions options = null)
    {
        Shown.Add(icon);
        return Task.CompletedTask;
    }
}

/*
 * Shows a reload button once the page's JavaScript reports that a new app version is ready. On
 * initialization it passes a .NET reference to itself and the callback name to
 * registerForUpdateAvailableNotification. The script later calls OnUpdateAvailable, which sets the
 * flag the markup checks and re-renders.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TelvoFen.Components.Services;

namespace SharedUI.Shared.Views
{
    public partial class UpdateAvailableDetector : ComponentBase, IDisposable
    {
        [Inject]
        private ILocalizationService _localizationService { get; set; }
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        private bool _newVersionAvailable;
        private DotNetObjectReference<UpdateAvailableDetector> _selfReference;

        protected override async Task OnInitializedAsync()
        {
            await RegisterForUpdateAvailableNotification();
        }
        private async Task RegisterForUpdateAvailableNotification()
        {
            _selfReference?.Dispose();
            _selfReference = DotNetObjectReference.Create(this);
            await _jsRuntime.InvokeAsync<object>("registerForUpdateAvailableNotification", _selfReference, nameof(OnUpdateAvailable));
        }
        public void Dispose()
        {
            _selfReference?.Dispose();
            _selfReference = null;
        }
        [JSInvokable(nameof(OnUpdateAvailable))]
        public Task OnUpdateAvailable()
        {
            // Nothing resets this flag, so the button stays until the page reloads.
            _newVersionAvailable = true;
            StateHasChanged();
            return Task.CompletedTask;
        }
    }
}

/*
 * Registers with the cascading modal host like `Modal`, but passes its `ChildContent` through as
 * `Body` without wrapper markup or JS calls. Show and `Close` set `IsVisible`, re-render and
 * update the host. Either can be delayed by an optional interval through `TimerUtils.Invoke`, and
 * `Toggle` picks between them. Navigation closes the renderer at once, and `Dispose` unhooks the
 * handler and leaves the host.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using SharedUI.Extensions;

namespace SharedUI.Shared.Controls
{
    public partial class OffPageRenderer : BaseModal, IDisposable
    {

        [Inject] private NavigationManager _navigationManager { get; set; }

        [Inject] private IJSRuntime _jsRuntime { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            Body = ModalContent();
            CascadingModal?.AddModal(this);

            _navigationManager.LocationChanged += OnLocationChanged;

            InvokeAsync(StateHasChanged);
        }


        public void Close(TimeSpan? interval = null)
        {
            Action close = () =>
            {
                IsVisible = false;
                InvokeAsync(StateHasChanged);
                CascadingModal?.Update();

                // `OnClose` is started but not awaited.
                OnClose.InvokeAsync();
            };

            // A null or zero interval acts at once. Any other value, e.g.
            // `TimeSpan.FromMilliseconds(300)`, defers the action through `TimerUtils.Invoke`.
            if (interval is null || interval?.TotalMilliseconds == 0)
            {
                close();
                return;
            }

            TimerUtils.Invoke(interval.Value, close);
        }

        public void Show(TimeSpan? interval = null)
        {
            Action show = () =>
            {
                IsVisible = true;
                InvokeAsync(StateHasChanged);
                CascadingModal?.Update();
            };

            if(interval is null || interval?.TotalMilliseconds == 0)
            {
                show();
                return;
            }

            TimerUtils.Invoke(interval.Value, show);
        }

        public void Toggle(bool toggle, TimeSpan? interval = null)
        {
            if (toggle)
            {
                Show(interval);
                return;
            }

            Close(interval);
        }

        public void RefreshContent()
        {
            CascadingModal?.Update();
        }

        /// <summary>
        /// `Body` is the child content itself, so the caller's markup is rendered unchanged.
        /// </summary>
        public RenderFragment ModalContent() => ChildContent;

        /// <summary>
        /// Closes with no delay.
        /// </summary>
        private void OnLocationChanged(object sender, LocationChangedEventArgs e) => Close();

        public void Dispose()
        {
            _navigationManager.LocationChanged -= OnLocationChanged;
            CascadingModal?.RemoveModal(this);
        }

    }
}

/*
 * Modal dialog that registers with the cascading modal host and hands it a code-built render
 * fragment as `Body`. Show, `Close` and `Toggle` set `IsVisible`, re-render, ask the host to
 * update, then sync the page through `mcModal.toggleModal`. Any navigation closes a visible modal.
 * `PreventClose` hides the close button and blocks backdrop clicks and `Toggle(false)`, but it
 * does not stop a direct `Close`. `Dispose` unhooks navigation and removes the modal from the
 * host.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace SharedUI.Shared.Controls
{
    public partial class Modal : BaseModal, IDisposable
    {

        [Inject] private NavigationManager _navigationManager { get; set; }

        [Inject] private IJSRuntime _jsRuntime { get; set; }

        [Parameter] public string BackgroundColor { get; set; }

        [Parameter] public ModalSizes ModalSize { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // `Body` is assigned once. The fragment reads `ModalSize`, `BackgroundColor` and
            // `PreventClose` each time it renders, so later changes appear after
            // `CascadingModal.Update`.
            Body = ModalContent();
            CascadingModal?.AddModal(this);

            // Detached again in `Dispose`.
            _navigationManager.LocationChanged += OnLocationChanged;

            InvokeAsync(StateHasChanged);


        }

        private void OnLocationChanged(object sender, LocationChangedEventArgs e)
        {
            if (IsVisible)
            {
                // `Close` does not check `PreventClose`, so navigation closes the modal even when
                // close is prevented.
                Close();
            }
        }

        private void CloseOnClikBackdrop()
        {
            if (PreventClose)
            {
                return;
            }

            Close();
        }


        /// <summary>
        /// Being `async void`, `Close` cannot be awaited by callers. Its steps run in order:
        /// re-render, host update, JS toggle with `false`, then `OnClose`.
        /// </summary>
        public async void Close()
        {
            IsVisible = false;
            await InvokeAsync(StateHasChanged);
            CascadingModal?.Update();

            await _jsRuntime.InvokeVoidAsync("mcModal.toggleModal", IsVisible);

            await OnClose.InvokeAsync();
        }

        public void Show()
        {
            IsVisible = true;
            InvokeAsync(StateHasChanged);
            CascadingModal?.Update();
            _jsRuntime.InvokeVoidAsync("mcModal.toggleModal", IsVisible);
        }

        public void Toggle(bool toggle)
        {
            // Only a request to hide is blocked; `Toggle(true)` always shows.
            if (PreventClose && !toggle)
            {
                return;
            }

            IsVisible = toggle;
            InvokeAsync(StateHasChanged);
            CascadingModal?.Update();
            _jsRuntime.InvokeVoidAsync("mcModal.toggleModal", IsVisible);
        }

        public void SetModalSize(ModalSizes modalSize)
        {
            ModalSize = modalSize;
            InvokeAsync(StateHasChanged);
            CascadingModal?.Update();
        }

        public string GetModalSize()
        {
            switch (ModalSize)
            {
                case ModalSizes.Large:
                    return "mc-modal-lg";

                case ModalSizes.Small:
                    return "mc-modal-sm";

                case ModalSizes.Medium:
                    return "mc-modal-md";
            }

            // `Normal`, or any value not listed above, adds no size class.
            return string.Empty;
        }

        public void RefreshContent()
        {
            CascadingModal?.Update();
        }

        /// <summary>
        /// The markup is an outer `mc-modal` wrapper holding the content box and a sibling
        /// backdrop. The fixed sequence numbers per call site keep Blazor's diffing stable across
        /// renders.
        /// </summary>
        public RenderFragment ModalContent() => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mc-modal");

            // Modal body
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", $"mc-modal-content {GetModalSize()}");

            // An empty style is emitted when no color is given, so the stylesheet's background
            // applies.
            builder.AddAttribute(4, "style", string.IsNullOrEmpty(BackgroundColor) ? string.Empty : $"background-color:{BackgroundColor};");

            if (!PreventClose)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "mc-modal-close");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                builder.AddMarkupContent(8, @"<i class=""fa fa-times""></i>");
                builder.CloseElement();
            }

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", $"mc-modal-body");
            builder.AddContent(11, ChildContent);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(12, @"

        ");

            // Modal backdrop
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", $"mc-modal-backdrop");
            // Backdrop clicks go through `CloseOnClikBackdrop`, which honours `PreventClose`.
            builder.AddAttribute(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseOnClikBackdrop));
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(16, "\r\n");

        };

        public void Dispose()
        {
            _navigationManager.LocationChanged -= OnLocationChanged;
            CascadingModal?.RemoveModal(this);
        }

        public enum ModalSizes
        {
            Normal = 0,
            Small = 1,
            Medium = 2,
            Large = 3,
        }

    }
}

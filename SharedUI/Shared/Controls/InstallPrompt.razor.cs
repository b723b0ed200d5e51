/*
 * Offers to install the web app. The page's script calls installAvailable once the browser says the
 * app can be installed (it keeps the browser's prompt), and the banner shows; the app menu's
 * "Instalar app" item sends the "InstallPrompt" message. Either way the install goes through the
 * script's installPrompt.prompt. WithoutBottomBar places the banner where no bottom bar is.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TelvoFen.Components.Utils;

namespace SharedUI.Shared.Controls
{
    /// <summary>
    /// Implements IDisposable so that the messaging subscription and the JS object reference are
    /// released when the component is removed.
    /// </summary>
    public class InstallPrompt : ComponentBase, IDisposable
    {
        [Parameter]
        public bool WithoutBottomBar { get; set; }

        [Inject]
        private IJSRuntime _jsRuntime { get; set; }

        [Inject]
        private IMessagingCenter _messagingCenter { get; set; }

        /// <summary>
        /// Starts false, so nothing renders until the script reports that installing is available.
        /// </summary>
        private bool IsVisible { get; set; }

        private DotNetObjectReference<InstallPrompt> _objRef;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // While hidden, the render tree is left empty rather than rendering markup that CSS
            // would hide.
            if (!IsVisible)
            {
                return;
            }

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "install-prompt" + (WithoutBottomBar ? " install-prompt-without-bottom-bar" : string.Empty));
            builder.OpenElement(2, "button");
            builder.AddAttribute(3, "class", "mc-btn mc-btn-primary");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Install));
            builder.AddContent(5, "Instalar app");
            builder.CloseElement();
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "install-prompt-close");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Hide));
            builder.AddMarkupContent(9, "<i class=\"fa fa-times\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // A false payload is ignored; only true starts an install.
            _messagingCenter.Subscribe<object, bool>(this, "InstallPrompt", (sender, show) =>
            {
                if (show)
                {
                    // The message can arrive outside the renderer's context, so Install is queued
                    // through InvokeAsync. Its task is not awaited.
                    InvokeAsync(Install);
                }
            });
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Registration waits for the first render, since JS interop is not available
                // before then. The reference is kept so Dispose can release it.
                await _jsRuntime.InvokeVoidAsync("installPrompt.register", _objRef = DotNetObjectReference.Create(this));
            }
        }

        [JSInvokable("installAvailable")]
        public void InstallAvailable()
        {
            IsVisible = true;
            // This method is called from JavaScript, so the re-render is marshalled through
            // InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        private async Task Install()
        {
            // The banner hides before the browser's prompt opens, whatever the user then chooses.
            Hide();
            await _jsRuntime.InvokeVoidAsync("installPrompt.prompt");
        }

        private void Hide()
        {
            IsVisible = false;
            StateHasChanged();
        }

        public void Dispose()
        {
            _messagingCenter.Unsubscribe<object, bool>(this, "InstallPrompt");
            _objRef?.Dispose();
        }
    }
}

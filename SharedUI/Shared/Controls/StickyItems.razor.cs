/*
 * Renders a floating list of shortcuts: a chat link, a cart link with an item-count badge, and a
 * scroll-to-top button. The business feature "PWADisableCart" hides the first two. On
 * initialization the component registers itself with a page script for update-available
 * notifications and subscribes to the cart's item-count event. Both of these push state changes
 * that trigger re-renders. Scrolling is delegated to a page script function.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using Microsoft.JSInterop;

using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Shared.Controls
{
    public class StickyItems : ComponentBase, IDisposable
    {
        [Inject]
        private ICart _cart { get; set; }
        [Inject]
        private IJSRuntime _jsRuntime { get; set; }
        [Inject]
        private IBusinessSettings _businessSettings { get; set; }

        private DotNetObjectReference<StickyItems> _objRef;

        /// <summary>
        /// Starts at 0 and changes only through the cart's UpdatedItemCount event, so the badge
        /// stays hidden until the first event.
        /// </summary>
        private int ItemCount { get; set; }
        public bool _newVersionAvailable { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "sticky-icons not-disappearing");

            // When the feature is on, only the scroll-top item renders.
            if (!_businessSettings.HasFeature("PWADisableCart"))
            {
                builder.OpenElement(2, "li");
                builder.AddAttribute(3, "class", "item-bag");
                builder.OpenElement(4, "a");
                builder.AddAttribute(5, "href", "https://wa.me/15550100000");
                builder.AddAttribute(6, "target", "_blank");
                builder.OpenComponent<PhosphorIcon>(7);
                builder.AddComponentParameter(8, "IconName", PhosphorIconNames.WhatsappLogo);
                builder.AddComponentParameter(9, "Weight", IconWeight.Regular);
                builder.AddComponentParameter(10, "CssClass", "item-icon ph-xl");
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(11, "li");
                builder.AddAttribute(12, "class", "item-bag");
                // The badge is omitted for zero, so an empty cart shows just the icon.
                if (ItemCount > 0)
                {
                    builder.OpenElement(13, "span");
                    builder.AddAttribute(14, "class", "badge");
                    builder.AddContent(15, ItemCount);
                    builder.CloseElement();
                }
                builder.OpenElement(16, "a");
                builder.AddAttribute(17, "href", "/Cart");
                builder.OpenComponent<PhosphorIcon>(18);
                builder.AddComponentParameter(19, "IconName", PhosphorIconNames.ShoppingBag);
                builder.AddComponentParameter(20, "Weight", IconWeight.Regular);
                builder.AddComponentParameter(21, "CssClass", "item-icon ph-xl");
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(22, "li");
            builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ScrollTop));
            builder.OpenComponent<PhosphorIcon>(24);
            builder.AddComponentParameter(25, "IconName", PhosphorIconNames.CaretUp);
            builder.AddComponentParameter(26, "Weight", IconWeight.Regular);
            builder.AddComponentParameter(27, "CssClass", "item-icon ph-xl");
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The JavaScript registration runs first, and its failures are swallowed. The cart
        /// subscription therefore still happens even when the script function is missing or the
        /// call throws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await RegisterForUpdateAvailableNotification();
            _cart.UpdatedItemCount += Cart_UpdatedItemCount;
        }

        private async Task RegisterForUpdateAvailableNotification()
        {
            try
            {
                // The DotNetObjectReference lets the script call back into this instance. The
                // method name passed must match the JSInvokable identifier on OnUpdateAvailable.
                _objRef = DotNetObjectReference.Create(this);
                await _jsRuntime.InvokeAsync<object>("registerForUpdateAvailableNotification", _objRef, nameof(OnUpdateAvailable));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Called from JavaScript by this identifier. It only records the flag and requests a
        /// render.
        /// </summary>
        [JSInvokable("OnUpdateAvailable")]
        public Task OnUpdateAvailable()
        {
            this._newVersionAvailable = true;
            StateHasChanged();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The cart event can be raised outside the renderer's synchronization context. InvokeAsync
        /// moves the update and the render onto it.
        /// </summary>
        public void Cart_UpdatedItemCount(object sender, int count)
        {
            InvokeAsync(() =>
            {
                ItemCount = count;
                StateHasChanged();
            });
        }

        private void ScrollTop()
        {
            // Fire-and-forget. The returned task is not awaited, so script errors are not observed
            // here.
            _jsRuntime.InvokeVoidAsync("stickyItems.scrollTop");
        }

        public void Dispose()
        {
            _cart.UpdatedItemCount -= Cart_UpdatedItemCount;
            _objRef?.Dispose();
        }
    }
}

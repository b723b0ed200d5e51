/*
 * Shows a heart button for a product and tracks whether the product is on the wish list only
 * through IMessagingCenter messages keyed by ProductCode. It asks for the current state on
 * initialization and sends an insert request on click. The heart is filled when either reply topic
 * reports true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Models.User;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Shared.Controls
{
    public class WishListButton : ComponentBase
    {
        [Parameter] public string Class { get; set; }

        [Parameter] public string ProductCode { get; set; }

        [Inject] private IMessagingCenter _messagingCenter { get; set; }
        [CascadingParameter] public IUser User { get; set; }
        [CascadingParameter] public IComponentConfiguration ComponentConfiguration { get; set; }

        private bool InWishList { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Nothing renders when offline or when no authenticated user is cascaded; a missing
            // User counts as not authenticated.
            if (!ComponentConfiguration.IsOnline || !(User?.IsAuthenticated ?? false))
                return;

            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => InsertWish()));
            builder.AddAttribute(2, "class", $"{(InWishList ? "fill-heart" : string.Empty)} {Class}");
            builder.OpenComponent<PhosphorIcon>(3);
            builder.AddComponentParameter(4, "IconName", PhosphorIconNames.Heart);
            builder.AddComponentParameter(5, "Weight", InWishList ? IconWeight.Fill : IconWeight.Regular);
            builder.AddComponentParameter(6, "CssClass", "ph-lg");
            builder.CloseComponent();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Both subscriptions are made before the request is sent, so a reply published during
            // Send is still handled. The topics use ProductCode as read here, so a later change of
            // that parameter keeps the old topics.
            _messagingCenter.Subscribe<bool>(this, $"ProductInWishList_{ProductCode}", CheckInWhisList);
            _messagingCenter.Subscribe<bool>(this, $"InsertedInWishListResult_{ProductCode}", ResultInserted);
            _messagingCenter.Send<object, string>(this, "CheckInWishList", ProductCode);
        }

        private void CheckInWhisList(object sender, bool inWishList)
        {
            InWishList = inWishList;
            // Message callbacks may arrive outside the renderer's context, so the re-render is
            // marshalled through InvokeAsync.
            InvokeAsync(StateHasChanged);
        }

        private void ResultInserted(object sender, bool inserted)
        {
            InWishList = inserted;
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// Only sends the request; the heart changes when a reply arrives on the
        /// InsertedInWishListResult topic, not on the click itself.
        /// </summary>
        private void InsertWish()
        {
            this._messagingCenter.Send<object, string>(this, "InsertInWishList", ProductCode);
        }
    }
}

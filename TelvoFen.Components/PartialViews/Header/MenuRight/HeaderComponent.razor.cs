/*
 * Renders the compact top navigation bar: an optional back arrow, a share icon, a title and a menu
 * icon. Each icon only publishes a message ("OnGoBack", "OnShare", "ToggleNavMenu") through the
 * injected messaging center and leaves the response to subscribers. The back arrow depends on
 * HasHistory. HasHistory is recomputed on each location change by asking the browser script
 * whether history exists. That handler is attached on initialization and detached on disposal.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Shared;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using System.Net;
using PhosphorIcon = TelvoFen.Components.Shared.Icons.PhosphorIcon;

namespace TelvoFen.Components.PartialViews.Header.MenuRight
{
    public class HeaderComponent : HeaderComponentBase, IDisposable
    {
        #region Internal properties

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        [Inject]
        private IJSRuntime _jSRuntime { get; set; }

        [Inject]
        private IMessagingCenter _messagingCenter { get; set; }

        private MiniCart _miniCart { get; set; }

        private string ReturnUrl { get; set; }

        private bool HasHistory { get; set; }

        /// <summary>
        /// The share icon is always rendered; HideShare only adds the invisible class.
        /// </summary>
        private string ClassShare => $"nav-icon {(HideShare ? "invisible" : string.Empty)}";

        [CascadingParameter]
        public IBusinessConfiguration BusinessConfig { get; set; }

        #endregion

        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "min-nav-bar");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "hamburger nav-space");
            // HasHistory starts false, so the back arrow is absent until the first location
            // change.
            if (HasHistory)
            {
                builder.OpenComponent<PhosphorIcon>(4);
                builder.AddComponentParameter(5, "IconName", PhosphorIconNames.ArrowLeft);
                builder.AddComponentParameter(6, "CssClass", "nav-icon");
                builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, GoBack));
                builder.CloseComponent();
            }
            builder.OpenComponent<PhosphorIcon>(8);
            builder.AddComponentParameter(9, "IconName", PhosphorIconNames.ShareNetwork);
            builder.AddComponentParameter(10, "CssClass", ClassShare);
            builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, Share));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(12, "\r\n    ");

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "nav-title");
            // Falls back to the business name when no title is set; if both are missing, the title
            // is empty.
            builder.AddContent(15, Title ?? BusinessConfig?.BusinessName);
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n\r\n    ");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "nav-options nav-space");
            builder.OpenComponent<PhosphorIcon>(19);
            builder.AddComponentParameter(20, "IconName", PhosphorIconNames.List);
            builder.AddComponentParameter(21, "CssClass", "nav-icon");
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, ToggleMenu));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion

        #region Private methods

        protected override void OnInitialized()
        {
            base.OnInitialized();

            _navigationManager.LocationChanged += NavigationManager_LocationChanged;

            var absolutePath = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);
            // For a relative path such as "cart/items" this gives "?returnUrl=cart%2Fitems"; at
            // the site root, where the path is empty or blank, it gives an empty string.
            ReturnUrl = string.IsNullOrEmpty(absolutePath?.Trim()) ? string.Empty : $"?returnUrl={WebUtility.UrlEncode(absolutePath)}";

            SubscribeMessage();
        }

        private async void NavigationManager_LocationChanged(object sender, EventArgs e)
        {
            // A null script result counts as false, and the base page never shows a back arrow
            // because its relative path is empty. For example, "products/3" with history true
            // enables the arrow.
            HasHistory = (await _jSRuntime.InvokeAsync<bool?>("hasHistory")).GetValueOrDefault() && !string.IsNullOrEmpty(_navigationManager.ToBaseRelativePath(_navigationManager.Uri));

            Refresh();
        }

        private void GoBack()
        {
            _messagingCenter.Send<object, bool>(this, "OnGoBack", true);
        }

        private void Share()
        {
            _messagingCenter.Send<object, bool>(this, "OnShare", true);
        }

        public void ToggleMenu()
        {
            _messagingCenter.Send<object, bool>(this, "ToggleNavMenu", true);
        }

        /// <summary>
        /// Detaching the handler stops NavigationManager from calling into this component after it
        /// is removed.
        /// </summary>
        void IDisposable.Dispose()
        {
            _navigationManager.LocationChanged -= NavigationManager_LocationChanged;
            MessagingCenter.Unsubscribe<HeaderComponent>(this);
        }

        #endregion
    }
}

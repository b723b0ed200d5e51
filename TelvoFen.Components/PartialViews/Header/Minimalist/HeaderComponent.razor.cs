/*
 * Drives the compact header bar: it decides whether a back arrow shows, toggles the search box,
 * and turns back, share, menu and cart actions into app-wide messages instead of acting on them
 * itself. On initialization it hooks navigation changes, builds a returnUrl query from the current
 * path, then calls SubscribeMessage. Each location change asks the browser through JS interop
 * whether history exists, then re-renders. Enter in the search box starts the base search only for
 * non-blank keywords.
 */
namespace TelvoFen.Components.PartialViews.Header.Minimalist
{
    using Enums;
    using Constants;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.JSInterop;
    using Services;
    using Shared;
    using Shared.Icons;
    using System.Net;
    using Utils;
    using ViewModels;

    public partial class HeaderComponent : HeaderComponentBase, IDisposable
    {
        /// <summary>
        /// Gets or sets the navigation manager.
        /// </summary>
        [Inject]
        private NavigationManager _navigationManager { get; set; } = default!;

        /// <summary>
        /// Gets or sets the js runtime.
        /// </summary>
        [Inject]
        private IJSRuntime _jSRuntime { get; set; } = default!;

        /// <summary>
        /// Gets or sets the messaging center.
        /// </summary>
        [Inject]
        private IMessagingCenter _messagingCenter { get; set; } = default!;

        /// <summary>
        /// Gets or sets the mini cart.
        /// </summary>
        private MiniCart _miniCart { get; set; } = default!;

        /// <summary>
        /// Gets or sets the URL return.
        /// </summary>
        private string ReturnUrl { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether this instance has history.
        /// </summary>
        private bool HasHistory { get; set; }

        private bool ShowSearchBar { get; set; }

        /// <summary>
        /// Gets or sets the business configuration.
        /// </summary>
        [CascadingParameter]
        public IBusinessConfiguration BusinessConfig { get; set; } = default!;

        /// <summary>
        /// HideShare and HideSearch only add the invisible class; the icons are still rendered.
        /// </summary>
        private string ClassShare => $"nav-icon {(HideShare ? "invisible" : string.Empty)}";
        private string ClassSearch => $"nav-icon {(HideSearch ? "invisible" : string.Empty)}";

        private void SearchBar()
        {
            ShowSearchBar = !ShowSearchBar;
            Refresh();
        }

        /// <summary>
        /// Called when [initialized].
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();

            _navigationManager.LocationChanged += NavigationManager_LocationChanged;

            var relativePath = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);

            // Example: path "products/12" gives "?returnUrl=products%2F12"; the site root (an
            // empty or blank path) gives an empty string.
            ReturnUrl = string.IsNullOrEmpty(relativePath?.Trim())
                ? string.Empty
                : "?returnUrl=" + WebUtility.UrlEncode(relativePath);

            SubscribeMessage();
        }

        private async void NavigationManager_LocationChanged(object? sender, EventArgs e)
        {
            // A back arrow needs both a true answer from the JS function hasHistory (null and
            // false count as no) and a page other than the base root, so at the root it stays
            // hidden even with history.
            HasHistory = await _jSRuntime.InvokeAsync<bool?>("hasHistory") == true && 
                !string.IsNullOrEmpty(_navigationManager.ToBaseRelativePath(_navigationManager.Uri));
            Refresh();
        }

        private void KeyPress(KeyboardEventArgs e)
        {
            // Key presses are ignored unless Configuration.IsInteractive is set.
            if (!Configuration.IsInteractive)
            {
                return;
            }

            if (e.Key == "Enter")
            {
                // Blank or whitespace-only keywords do nothing and leave the bar open; otherwise
                // the search runs and the bar closes.
                if(!string.IsNullOrEmpty(Keywords?.Trim()))
                {
                    GoToSearch();
                    ShowSearchBar = false;
                    Refresh();
                }
            }
        }

        private void GoBack()
        {
            _messagingCenter.Send<object, bool>(this, MessaginCenterNames.OnGoBack, true);
        }

        private void Share()
        {
            _messagingCenter.Send<object, bool>(this, MessaginCenterNames.OnShare, true);
        }

        /// <summary>
        /// Toggles the nav menu.
        /// </summary>
        public void ToggleMenu()
        {
            // The header and AppMenuComponent are linked only through this string token, which the
            // menu subscribes to.
            _messagingCenter.Send<object, bool>(this, "ToggleNavMenu", true);
        }

        /// <summary>
        /// Goes to cart.
        /// </summary>
        private void GoToCart()
        {
            MessagingCenter.Send<object, bool>(this, MessaginCenterNames.GoToShoppingCart, true);
        }

        void IDisposable.Dispose()
        {
            _navigationManager.LocationChanged -= NavigationManager_LocationChanged;
            MessagingCenter.Unsubscribe<HeaderComponent>(this);
        }
    }
}

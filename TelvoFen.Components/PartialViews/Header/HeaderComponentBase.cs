/*
 * Shared base for the header components. It holds search state (Keywords, CategoryCode), a cart
 * quantity and a back-history flag, and connects the header to the messaging center.
 * SubscribeMessage registers handlers for title, hide-share, hide-search and quantity messages, a
 * "ReSubscribe" channel and a per-component unsubscribe channel, then the menu and refresh pair
 * through Subscribe; each value handler stores what it receives and calls Refresh. Menu items
 * arrive on the WebMenuName channel, and a "Refresh" message asks for them again by sending
 * "RequestWebMenu". Searches leave as an "OnSearch" message carrying a ParamsSearch.
 */
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Text.Json;

namespace TelvoFen.Components.PartialViews.Header
{
    public class HeaderComponentBase : Models.Header.HeaderModel, IDisposable
    {
        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;

        [Inject]
        private NavigationManager NavigationManager { get; set; } = default!;

        protected int Quantity { get; set; }

        protected string? Keywords { get; set; }

        protected string? CategoryCode { get; set; }

        /// <summary>
        /// True only when the browser reports history and the current page is not the app's root
        /// path.
        /// </summary>
        protected bool HasHistory { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await SetHasHistory();
        }

        public async Task SetHasHistory()
        {
            try
            {
                // The nullable result means a null answer from the "hasHistory" function counts as
                // no history.
                var hasHistory = await JSRuntime.InvokeAsync<bool?>("hasHistory");
                HasHistory = hasHistory == true && !string.IsNullOrEmpty(NavigationManager.ToBaseRelativePath(NavigationManager.Uri));
                Refresh();
            }
            catch (Exception)
            {
            }
        }

        protected void SubscribeMessage(Action? subscribe = null)
        {
            MessagingCenter.Subscribe<object, string>(this, "HeaderTitle", SetTitle, true);
            MessagingCenter.Subscribe<object, bool>(this, "HeaderHideShare", SetHideShare, true);
            MessagingCenter.Subscribe<object, bool>(this, "HeaderHideSearch", SetHideSearch, true);
            MessagingCenter.Subscribe<object, int>(this, "Quantity", SetQuantity, true);
            MessagingCenter.Subscribe<string>(this, "ReSubscribe", ReSubscribe, false);
            // The channel name is specific to this component; an Id of "h1" listens on
            // "h1-UnSubscribe". Component must therefore be non-null here.
            MessagingCenter.Subscribe<string>(this, Component.Id + "-UnSubscribe", UnSubscribe, false);
            Subscribe();
            // The optional callback runs only after all the standard subscriptions are in place.
            if (subscribe != null)
            {
                subscribe();
            }
        }

        protected void SetTitle(object sender, string title)
        {
            SetProperty("Title", title);
            Refresh();
        }

        protected void SetHideShare(object sender, bool hideShare)
        {
            SetProperty("HideShare", hideShare);
            Refresh();
        }

        protected void SetHideSearch(object sender, bool hideSearch)
        {
            SetProperty("HideSearch", hideSearch);
            Refresh();
        }

        protected void SetQuantity(object sender, int quantity)
        {
            Quantity = quantity;
            Refresh();
        }

        protected void GoToSearch()
        {
            // The feature flag is checked before interactivity, and either one stops the search.
            if (HasFeature("PWADisableCatalog"))
            {
                return;
            }

            if (!Configuration.IsInteractive)
            {
                return;
            }

            // Null keywords or category are sent as empty strings, so subscribers never receive
            // null fields.
            MessagingCenter.Send<object, ParamsSearch>(this, "OnSearch", new ParamsSearch(Keywords ?? string.Empty, CategoryCode ?? string.Empty));
        }

        protected void OnSetKeywords(string keywords)
        {
            if (!Configuration.IsInteractive)
            {
                return;
            }

            Keywords = keywords;
            Refresh();
        }

        private void ReSubscribe(object sender, string message)
        {
            // Re-adds only the menu and refresh subscriptions, which are exactly the pair that
            // UnSubscribe removes.
            Subscribe();
        }

        public void Subscribe()
        {
            MessagingCenter.Subscribe<List<MenuItems>?>(this, WebMenuName, SetWebMenu, true);
            MessagingCenter.Subscribe<object>(this, "Refresh", RefreshAll, true);
        }

        public void UnSubscribe(object s, string e)
        {
            MessagingCenter.Unsubscribe<List<Models.Menu.MenuItems>>(this, WebMenuName);
            MessagingCenter.Unsubscribe<object>(this, "Refresh");
        }

        private void SetWebMenu(object sender, List<MenuItems>? menuItems)
        {
            WebMenuItems = menuItems;
            Refresh();
        }

        private void RefreshAll(object sender, object e)
        {
            // Does not redraw directly; it asks for the menu again, and the reply arrives through
            // SetWebMenu, which then calls Refresh.
            MessagingCenter.Send<HeaderComponentBase, string>(this, "RequestWebMenu", WebMenuName);
        }
        
        protected void Component_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change to Properties re-registers the menu and refresh subscriptions and requests
            // the menu under the current WebMenuName; any other property change only re-renders.
            if (e.PropertyName == "Properties") 
            {
                UnSubscribe(this, string.Empty);
                ReSubscribe(sender, string.Empty);
                MessagingCenter.Send<HeaderComponentBase, string>(this, "RequestWebMenu", WebMenuName);
            }
            Refresh();
        }

        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<HeaderComponentBase>(this);
        }
    }
}

/*
 * Keeps a menu's item list in sync with messages published under this component's MenuName, and
 * re-renders when a new list arrives or the browser location changes. OnInitialized wires up both
 * sources; Dispose removes only the navigation handler. BuildUrl turns an item into a link,
 * preferring a catalog route built from its category code over its Href.
 */
using Microsoft.AspNetCore.Components;
using System;
using TelvoFen.Components.Base;
using TelvoFen.Components.Models.Menu;
using TelvoFen.Components.Utils;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components.Routing;

namespace TelvoFen.Components.PartialViews.Menu
{
    public class BaseMenuComponent : BaseComponent, IDisposable
    {
        [Inject]
        public NavigationManager _navigationManager { get; set; }

        /// <summary>
        /// Gets the name of the menu this component is dependant to.
        /// </summary>
        public string MenuName
        {
            get { return GetProperty<string>(string.Empty, nameof(MenuName)); }
        }

        public IList<MenuItems> MenuItems { get; set; }

        protected override void OnInitialized()
        {
            // The menu name is the message key, so only lists published under this menu's name
            // reach SetMenuItems.
            this.MessagingCenter.Subscribe<List<MenuItems>>(this, MenuName, SetMenuItems, true);
            // Re-rendering on every navigation lets the rendered menu reflect the new location.
            _navigationManager.LocationChanged += LocationChanged;
            base.OnInitialized();
        }

        private void LocationChanged(object sender, LocationChangedEventArgs e)
        {
            Refresh();
        }
        /// <summary>
        /// Receives the menu items.
        /// </summary>
        private void SetMenuItems(object arg1, List<MenuItems> list)
        {
            // A null list becomes an empty one, so the rendering code can always enumerate
            // MenuItems after a message.
            this.MenuItems = list ?? new List<MenuItems>();
            this.Refresh();
        }

        public string BuildUrl(MenuItems item)
        {
            // An empty or null CategoryCode falls back to Href.
            if(!string.IsNullOrEmpty(item.CategoryCode))
            { 
                var categoryCode = item.CategoryCode.Split('|').FirstOrDefault();
                // With "A|B" the route is /Catalog/Category/B/A/...; with no '|', e.g. "X", both
                // segments are "X"; with "A|B|C" the middle part is dropped.
                var groupCode = item.CategoryCode.Split('|').LastOrDefault();
                return $"/Catalog/Category/{groupCode}/{categoryCode}/ALLBRANDS/0/0/0/1";
            }
            return item.Href;
        }

        void IDisposable.Dispose()
        {
            // Unhooking stops the navigation manager from calling Refresh on a disposed component.
            _navigationManager.LocationChanged -= LocationChanged;
        }
    }
}

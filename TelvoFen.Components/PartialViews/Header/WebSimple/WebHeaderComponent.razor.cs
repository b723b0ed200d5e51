/*
 * A simpler header variant with the same return-URL, Enter-to-search and category-name logic. It
 * adds a search box that can be toggled open and closed, and it listens to PropertyChanged on
 * Component. Initialization attaches the PropertyChanged handler only when Component exists.
 * Dispose unsubscribes from MessagingCenter and detaches that handler, so the two steps stay
 * paired.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.User;
using System.Net;

namespace TelvoFen.Components.PartialViews.Header.WebSimple
{
    public partial class WebHeaderComponent : HeaderComponentBase, IDisposable
    {
        [CascadingParameter]
        public IUser User { get; set; }

        [Inject] private NavigationManager _navigationManager { get; set; }
        /// <summary>
        /// This is nullable so ToggleSearch skips focusing when no element reference has been set.
        /// </summary>
        private ElementReference? InputSearch { get; set; }
        private string ReturnUrl { get; set; }
        private string CategoryName { get; set; }
        private bool IsSearchOpened { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            var relativePath = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);
            ReturnUrl = string.IsNullOrEmpty(relativePath?.Trim()) ? string.Empty : "?returnUrl=" + WebUtility.UrlEncode(relativePath);
            SubscribeMessage(null);
            SetCategoryName();
            // Dispose repeats this null check, so a missing Component never causes attach or
            // detach errors.
            if (Component != null)
            {
                Component.PropertyChanged += Component_PropertyChanged;
            }
        }

        /// <summary>
        /// Detaching here stops Component from calling back into this disposed instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<WebHeaderComponent>(this);
            if (Component != null)
            {
                Component.PropertyChanged -= Component_PropertyChanged;
            }
        }

        private void KeyPress(KeyboardEventArgs e)
        {
            if (!Configuration.IsInteractive)
            {
                return;
            }
            if (e.Key == "Enter")
            {
                if (!string.IsNullOrEmpty(Keywords?.Trim()))
                {
                    GoToSearch();
                    // A successful search also closes the search box and re-renders it.
                    IsSearchOpened = false;
                    Refresh(null);
                }
            }
        }

        private void OnChangeCategory(ChangeEventArgs e)
        {
            CategoryCode = e.Value?.ToString();
            SetCategoryName();
        }

        private void ToggleSearch()
        {
            // When this feature is on, the search box stays in its current state.
            if (HasFeature("PWADisableCatalog"))
            {
                return;
            }
            IsSearchOpened = !IsSearchOpened;
            // Focus is moved only when the box opens, not when it closes. The FocusAsync task is
            // not awaited.
            if (IsSearchOpened)
            {
                if (InputSearch is { } input)
                {
                    input.FocusAsync();
                }
            }
            Refresh(null);
        }

        private void SetCategoryName()
        {
            CategoryName = Categories?.FirstOrDefault(c => c.Code == CategoryCode)?.DisplayName ?? AllCategoryTitle;
            Refresh(null);
        }
    }
}

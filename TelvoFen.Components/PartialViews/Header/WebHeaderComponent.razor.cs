/*
 * Header code that builds a return-URL query from the current page, starts a search on Enter, and
 * keeps the shown category name matched to the selected category code. Initialization computes
 * ReturnUrl, calls SubscribeMessage, then resolves the category name. Category changes from the UI
 * reuse the same lookup.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.User;
using System.Net;
namespace TelvoFen.Components.PartialViews.Header
{
    public partial class WebHeaderComponent : HeaderComponentBase
    {
        [CascadingParameter]
        public IUser User { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        private string ReturnUrl { get; set; }
        private string CategoryName { get; set; }
        private bool IsSearchOpened { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            var relativePath = _navigationManager.ToBaseRelativePath(_navigationManager.Uri);
            // For example, the relative path "cart/items" becomes "?returnUrl=cart%2Fitems". An
            // empty or whitespace-only path yields an empty string, so no query is added.
            ReturnUrl = string.IsNullOrEmpty(relativePath?.Trim()) ? string.Empty : "?returnUrl=" + WebUtility.UrlEncode(relativePath);
            SubscribeMessage(null);
            SetCategoryName();
        }

        private void KeyPress(KeyboardEventArgs e)
        {
            if (!Configuration.IsInteractive)
            {
                return;
            }
            if (e.Key == "Enter")
            {
                // Keywords that are null, empty or only whitespace do not start a search.
                if (!string.IsNullOrEmpty(Keywords?.Trim()))
                {
                    GoToSearch();
                }
            }
        }

        private void OnChangeCategory(ChangeEventArgs e)
        {
            CategoryCode = e.Value?.ToString();
            SetCategoryName();
        }

        private void SetCategoryName()
        {
            // When Categories is null or no category has this code, AllCategoryTitle is shown.
            CategoryName = Categories?.FirstOrDefault(c => c.Code == CategoryCode)?.DisplayName ?? AllCategoryTitle;
            Refresh(null);
        }
    }
}

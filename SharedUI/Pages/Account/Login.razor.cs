/*
 * Backs an account page that switches between sign-in and sign-up views, and its Title follows the
 * login flag. On initialization it starts on the login view. A non-empty referralId query
 * parameter in the current URI switches it straight to the register view.
 */
using System.Web;
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Services;

namespace SharedUI.Pages.Account
{
    [Route("/Login")]
    [Route("/Account/Login")]
    public partial class Login
    {
        [Inject] private ILocalizationService _localizationService { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IStartup _startup { get; set; }

        private static string SelectedViewClass => "account-selected-view";

        private bool IsSelectedLogin { get; set; }
        private bool IsSelectedRegister { get; set; }

        private string Title => IsSelectedLogin ? _localizationService.GetString("SignIn") :_localizationService.GetString("SignUp");

        /// <summary>
        /// The current URI is parsed again on every read. The value is null when the query has no
        /// referralId key.
        /// </summary>
        private string ReferralId
        {
            get
            {
                var uri = new Uri(_navigationManager.Uri);
                var queryParams = HttpUtility.ParseQueryString(uri.Query);
                return queryParams["referralId"];
            }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            IsSelectedLogin = true;
            if (!string.IsNullOrEmpty(ReferralId))
            {
                RegisterClick();
            }
        }

        /// <summary>
        /// RegisterClick and LoginClick set the two view flags as opposites. The markup can use
        /// either flag to pick the selected view.
        /// </summary>
        public void RegisterClick()
        {
            IsSelectedLogin = false;
            IsSelectedRegister = true;
        }

        public void LoginClick()
        {
            IsSelectedLogin = true;
            IsSelectedRegister = false;
        }
    }
}

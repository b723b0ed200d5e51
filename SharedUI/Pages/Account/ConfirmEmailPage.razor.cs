/*
 * Confirms an e-mail link. At initialization the page reads the "user" and "code" query values,
 * asks the account feed to validate them and records the result. It renders nothing until
 * validation finishes, then shows either a confirmation message or an invalid-token message inside
 * MainContent.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using SharedUI.Shared.Controls;
using System.Threading.Tasks;
using System.Web;

namespace SharedUI.Pages.Account
{
    [Route("/Account/ConfirmEmail")]
    public class ConfirmEmailPage : ComponentBase
    {
        #region Injections 

        [Inject]
        private IInfoUser _infoUser { get; set; }

        [Inject]
        private IAccountFeed _accountFeed { get; set; }

        [Inject]
        private NavigationManager _navigationManager { get; set; }

        #endregion

        #region Properties

        public string ReturnUrl { get; set; }

        public bool IsValidToken { get; set; }

        /// <summary>
        /// Rendering stays empty while this is false, so neither message appears before the
        /// validation result is known.
        /// </summary>
        public bool TokenIsValidated { get; set; }

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!TokenIsValidated)
            {
                return;
            }

            builder.OpenComponent<MainContent>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "section");
                content.AddAttribute(1, "class", "mc-col-12 text-center");
                if (IsValidToken)
                {
                    content.AddMarkupContent(2, "<h3>Tu correo ha sido confirmado correctamente</h3>");
                }
                else
                {
                    content.AddMarkupContent(3, "<h3>Token inválido</h3>");
                }
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        #endregion

        #region Methods and Functions 

        protected override async Task OnInitializedAsync()
        {
            // ParseQueryString URL-decodes the values: for example "?user=42&code=a%2Bb" gives
            // userId "42" and code "a+b". A missing parameter gives null, and that null is passed
            // on to ValidateEmailConfirmation.
            string userId = HttpUtility.ParseQueryString(new Uri(_navigationManager.Uri).Query)["user"];
            string code = HttpUtility.ParseQueryString(new Uri(_navigationManager.Uri).Query)["code"];

            IsValidToken = await _accountFeed.ValidateEmailConfirmation(userId, code);
            // The signed-in user's ConfirmedEmail flag is updated only when the link belongs to
            // that same user, so a valid link for another account leaves it unchanged.
            if(IsValidToken && _infoUser.Id == userId)
            {
                _infoUser.ConfirmedEmail = true;
            }
            // Both flags are set before StateHasChanged, so the single render that follows sees
            // the final result.
            TokenIsValidated = true;
            StateHasChanged();

            await base.OnInitializedAsync();
        }

        #endregion
    }
}

/*
 * Renders a password-reset page reached through a route that carries a token and a user id. It
 * validates that pair once during initialization, and only then shows either a new-password form
 * or an invalid-token heading. The form binds its input straight into the injected view model.
 * ChangePassword copies the route values into that model, runs data-annotation validation and
 * calls the model's recovery method. A successful change shows a confirmation through the cascaded
 * DialogService and navigates to the login page, while a failure sets a flag that renders a
 * localized error under the input.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Pages.Account
{
    /// <summary>
    /// Both segments are required to match this route; they fill Token and UserId, which go to
    /// token validation and are later copied into the view model.
    /// </summary>
    [Route("/Account/RecoveryPassword/{Token}/{UserId}")]
    public class RecoveryPassword : ComponentBase
    {
        [Inject] private ILocalizationService _localizationService { get; set; }
        [Inject] private IInfoUser _infoUser { get; set; }
        [Inject] private IAccountFeed _accountFeed { get; set; }
        [Inject] private IRecoveryPasswordViewModel _recoveryPasswordViewModel { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }

        [Parameter] public string Token { get; set; }
        [Parameter] public string UserId { get; set; }

        /// <summary>
        /// An ancestor supplies this as a cascading value, and ChangePassword uses it without a
        /// null check, so the page expects to sit inside a component that cascades a DialogService.
        /// </summary>
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        /// <summary>
        /// TokenIsValidated separates a pending check from a finished one: until it is true only
        /// the heading renders, and after that IsValidToken chooses between the form and the
        /// invalid-token message.
        /// </summary>
        bool IsValidToken { get; set; }
        bool TokenIsValidated { get; set; }

        public bool PasswordChangedSuccesfully { get; set; }
        public bool ShowPasswordChangeError { get; set; }

        /// <summary>
        /// Starts null and is reset to empty on each submit; the error label renders only when this
        /// holds text.
        /// </summary>
        public string ValidationMessages { get; set; } = null;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals for each source position so the renderer can
            // diff successive trees; computing them at run time would break that diffing.
            builder.OpenComponent<MainContent>(0);
            builder.AddComponentParameter(1, "ClassForContent", "container not-mc-row mx-auto");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-md-8 offset-md-2");
            builder.AddMarkupContent(4, "<h1 class=\"main-color\"><strong>Recuperar contraseña</strong></h1>");

            // While ValidateToken is still awaiting, neither branch renders, which leaves just the
            // heading on the page.
            if (TokenIsValidated)
            {
                if (IsValidToken)
                {
                    builder.OpenElement(5, "div");
                    builder.AddAttribute(6, "class", "form-group my-3");

                    builder.OpenElement(7, "label");
                    builder.AddAttribute(8, "class", "mc-input-title");
                    builder.AddContent(9, _localizationService.GetString("NewPassword"));
                    builder.CloseElement();

                    builder.OpenElement(10, "div");
                    builder.AddAttribute(11, "class", "input-group simply-control border-0 py-1");

                    builder.OpenElement(12, "span");
                    builder.AddAttribute(13, "class", "input-group-text border-0");
                    builder.OpenComponent<PhosphorIcon>(14);
                    builder.AddComponentParameter(15, "IconName", PhosphorIconNames.Lock);
                    builder.AddComponentParameter(16, "Weight", IconWeight.Light);
                    builder.AddComponentParameter(17, "CssClass", "ph-xl align-middle");
                    builder.CloseComponent();
                    builder.CloseElement();

                    builder.OpenElement(18, "input");
                    builder.AddAttribute(19, "type", "password");
                    builder.AddAttribute(20, "autocomplete", "off");
                    builder.AddAttribute(21, "class", "form-control mc-input border-0");
                    builder.AddAttribute(22, "placeholder", _localizationService.GetString("NewPasswordPlaceholder"));
                    builder.AddAttribute(23, "value", BindConverter.FormatValue(_recoveryPasswordViewModel.NewPassword));
                    // CreateBinder writes the value into the view model on the change event, which
                    // fires when the edited input loses focus rather than on each keystroke;
                    // SetUpdatesAttributeName tells the renderer that this handler updates value.
                    builder.AddAttribute(24, "onchange", EventCallback.Factory.CreateBinder(this, value => _recoveryPasswordViewModel.NewPassword = value, _recoveryPasswordViewModel.NewPassword));
                    builder.SetUpdatesAttributeName("value");
                    builder.CloseElement();

                    builder.CloseElement();
                    builder.CloseElement();

                    if (!string.IsNullOrEmpty(ValidationMessages))
                    {
                        builder.OpenElement(25, "label");
                        builder.AddAttribute(26, "class", "mc-error");
                        builder.AddContent(27, ValidationMessages);
                        builder.CloseElement();
                    }

                    // Set from the result of the recovery call, so it only changes on submits that
                    // pass validation.
                    if (ShowPasswordChangeError)
                    {
                        builder.OpenElement(28, "label");
                        builder.AddAttribute(29, "class", "mc-error");
                        builder.AddContent(30, _localizationService.GetString("ErrorVerifyingCode"));
                        builder.CloseElement();
                    }

                    builder.OpenElement(31, "div");
                    builder.AddAttribute(32, "class", "form-group");
                    builder.OpenElement(33, "button");
                    builder.AddAttribute(34, "class", "btn-general border-radius-100 w-100");
                    // The callback is created with this component as its receiver, so the
                    // component re-renders once ChangePassword completes and shows any new
                    // messages.
                    builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ChangePassword));
                    builder.AddContent(36, "Confirmar");
                    builder.CloseElement();
                    builder.CloseElement();
                }
                else
                {
                    builder.AddMarkupContent(37, "<h3>Token inválido</h3>");
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override async Task OnInitializedAsync()
        {
            // The purpose string and the false flag are passed to the feed unchanged; the returned
            // bool decides which branch BuildContent renders.
            IsValidToken = await _accountFeed.ValidateToken(UserId, Token, "RecoveryPassword", false);
            TokenIsValidated = true;
            // Requests a render with the finished check, which swaps the bare heading for the form
            // or the invalid-token message.
            StateHasChanged();
            await base.OnInitializedAsync();
        }

        public async Task ChangePassword()
        {
            // The context wraps the same view model instance that the input is bound to, so
            // validation sees the last committed password.
            var context = new ValidationContext(_recoveryPasswordViewModel);
            var results = new List<ValidationResult>();

            ValidationMessages = string.Empty;
            // Token and UserId are copied in before validation so that any annotations on these
            // properties are checked against the route values.
            _recoveryPasswordViewModel.VerificationCode = Token;
            _recoveryPasswordViewModel.UserId = UserId;

            // Passing true validates every property attribute, not only Required ones, and results
            // collects each failure.
            bool isValid = Validator.TryValidateObject(_recoveryPasswordViewModel, context, results, true);

            if (!isValid)
            {
                // Messages are joined with a comma and no space: failures "A" and "B" give "A,B".
                // Returning here skips the server call.
                ValidationMessages = string.Join(",", results.Select(x => x.ErrorMessage));
                return;
            }

            PasswordChangedSuccesfully = await _recoveryPasswordViewModel.RecoverPasswordByUserId();
            ShowPasswordChangeError = !PasswordChangedSuccesfully;

            if (PasswordChangedSuccesfully)
            {
                // The dialog call is not awaited, so navigation to the login page follows straight
                // after it.
                DialogService.ShowConfirmation("Actualizada", "Su contraseña ha sido actualizada correctamente", null, null,
                    _localizationService.GetString("Ok"), string.Empty, true);

                GoToLogin();
            }

        }

        public void GoToLogin()
        {
            // A false forceLoad keeps navigation inside the client router, and a false replace
            // adds a history entry.
            _navigationManager.NavigateTo("/Login", false, false); 
        }
    }
}

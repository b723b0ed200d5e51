/*
 * Draws the sign-in form by hand through a render tree and binds the user-name and password inputs
 * both ways to an injected login view model. A button click, or Enter in either input, runs
 * LoginUser. LoginUser shows a disabled spinner button, asks the view model to sign in, and stores
 * the result in the view model's success flag. The render tree reads that flag to show or hide the
 * error label. On success it records an analytics event and does a full page load to the returnUrl
 * query value, but only when that value resolves under the app's base address. The register link
 * either raises the RegisterClick parameter or goes to the sign-up route.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Services;
using SharedUI.Analytics.Extensions;

namespace SharedUI.Pages.Account
{
    [Route("/SignIn")]
    public class SignInPage : ComponentBase
    {
        /// <summary>
        /// True while a sign-in attempt is running. While it is set, BuildRenderTree draws a
        /// disabled spinner button with no click handler, so clicks cannot start another attempt.
        /// </summary>
        private bool IsLoading { get; set; }
        [Inject] private ILocalizationService _localizationService { get; set; }
        [Inject] private IAnalyticsService _analyticsService { get; set; }

        /// <summary>
        /// Each sequence number is fixed to its call site so the renderer can compare frames
        /// between renders. The optional error label and the two button forms use separate numbers,
        /// so either branch can appear or vanish cleanly. When editing, keep every number unique
        /// and never reuse one for a different call.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mc-card-body secondary-font");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "image-business-logo");
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "href", "/");
            builder.OpenComponent<LazyLoadImage>(6);
            builder.AddComponentParameter(7, "Src", "https://s3.amazonaws.com/" + _businessSettings.BusinessLogo);
            builder.AddComponentParameter(8, "Alt", _businessSettings.BusinessName);
            builder.AddComponentParameter(9, "OnError", false);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n\r\n    ");

            builder.OpenElement(11, "label");
            builder.AddAttribute(12, "class", "account-title-header text-center");
            builder.AddContent(13, _localizationService.GetString("Welcome", null));
            builder.CloseElement();
            builder.AddMarkupContent(14, "\r\n    ");

            builder.OpenElement(15, "label");
            builder.AddAttribute(16, "class", "account-title-header account-subtitle-header text-center");
            builder.AddContent(17, _localizationService.GetString("SignIn", null));
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n\r\n    ");

            builder.AddMarkupContent(19, "<label class=\"mc-input-title\">Correo o Teléfono</label>\r\n    ");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "flex-nowrap input-group simply-control border-radius-100 border-0 py-2");
            builder.OpenElement(22, "input");
            builder.AddAttribute(23, "type", "text");
            builder.AddAttribute(24, "class", "form-control mc-input border-0");
            builder.AddAttribute(25, "placeholder", "usuario@correo.example o 55501234");
            // Sign-in is started from keyup rather than a form submit. ToLogin ignores every key
            // except the two Enter codes.
            builder.AddAttribute(26, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, ToLogin));
            // The shown value is the formatted view-model field, and oninput writes each keystroke
            // back to it. SetUpdatesAttributeName marks the value as owned by the browser, so a
            // re-render does not overwrite what is being typed.
            builder.AddAttribute(27, "value", BindConverter.FormatValue(_loginViewModel.UserName));
            builder.AddAttribute(28, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _loginViewModel.UserName = value, _loginViewModel.UserName));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n\r\n    ");

            builder.OpenElement(30, "label");
            builder.AddAttribute(31, "class", "mc-input-title");
            builder.AddContent(32, _localizationService.GetString("Password", null));
            builder.CloseElement();
            builder.AddMarkupContent(33, "\r\n    ");

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "flex-nowrap input-group simply-control border-radius-100 border-0 py-2");
            builder.OpenElement(36, "input");
            builder.AddAttribute(37, "type", "password");
            builder.AddAttribute(38, "class", "form-control mc-input border-0");
            builder.AddAttribute(39, "placeholder", _localizationService.GetString("Password", null));
            builder.AddAttribute(40, "onkeyup", EventCallback.Factory.Create<KeyboardEventArgs>(this, ToLogin));
            builder.AddAttribute(41, "value", BindConverter.FormatValue(_loginViewModel.Password));
            builder.AddAttribute(42, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _loginViewModel.Password = value, _loginViewModel.Password));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(43, "\r\n\r\n    ");

            builder.OpenElement(44, "a");
            builder.AddAttribute(45, "href", "/ForgotPassword");
            builder.AddAttribute(46, "class", "forgot-password");
            builder.AddContent(47, _localizationService.GetString("ForgotPassword", null));
            builder.CloseElement();

            // The flag is set true in OnInitialized, so this label stays hidden until a sign-in
            // attempt returns false.
            if (!_loginViewModel.LoginWasSuccesful)
            {
                builder.OpenElement(48, "label");
                builder.AddAttribute(49, "class", "mc-error");
                builder.AddContent(50, _localizationService.GetString("UserOrPasswordIncorrect", null));
                builder.CloseElement();
            }

            if (IsLoading)
            {
                builder.AddMarkupContent(51, "<button class=\"mc-btn mc-btn-primary account-login primary-font\" disabled><i class=\"fa fa-spinner fa-spin\"></i></button>");
            }
            else
            {
                builder.OpenElement(52, "button");
                builder.AddAttribute(53, "class", "mc-btn mc-btn-primary account-login primary-font");
                builder.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LoginUser));
                builder.AddAttribute(55, "disabled", IsLoading);
                builder.AddContent(56, _localizationService.GetString("SignIn", null));
                builder.CloseElement();
            }

            builder.OpenElement(57, "label");
            builder.AddAttribute(58, "class", "account-register");
            builder.AddContent(59, _localizationService.GetString("DontHaveAnAccount", null));
            builder.OpenElement(60, "span");
            builder.AddAttribute(61, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Register));
            builder.AddContent(62, _localizationService.GetString("SignUp", null));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // This is set before the first render so the error label starts hidden, whatever value
            // the injected view model held.
            _loginViewModel.LoginWasSuccesful = true;
        }

        public void ToLogin(KeyboardEventArgs e)
        {
            // Code names the physical key, so the main Enter key and the keypad Enter key both
            // count.
            if ((e.Code == "Enter" || e.Code == "NumpadEnter") && !IsLoading)
            {
                LoginUser();
            }
        }

        /// <summary>
        /// The button is disabled first, then the sign-in result is awaited and rendered. On
        /// failure the button is enabled again so the user can retry. On success it stays in the
        /// spinner state because navigation follows.
        /// </summary>
        public async Task LoginUser()
        {
            EnableButton(false);
            
            _loginViewModel.LoginWasSuccesful = await _loginViewModel.LoginUser();
            
            // This re-renders before analytics and navigation, so the error label reflects the
            // result straight away.
            await InvokeAsync(StateHasChanged);
            
            if (_loginViewModel.LoginWasSuccesful)
            {
                await _analyticsService.TrackSignUpEvent("EmailAndPassword");

                var uri = _navigationManager.Uri;
                // ParseQueryString decodes the value, so "?returnUrl=%2Fcart" yields "/cart". A
                // missing key yields null, which GetLocalReturnUrl turns into "/".
                var returnUrl = HttpUtility.ParseQueryString(new Uri(uri).Query)["returnUrl"];

                // forceLoad true makes the browser load the target from the server instead of
                // using client-side routing.
                _navigationManager.NavigateTo(GetLocalReturnUrl(returnUrl), true);
            }
            else
            {
                EnableButton(true);
            }
        }

        /// <summary>
        /// The value is resolved against the base address and kept only if the absolute result
        /// starts with the base address, compared without case. For example, with base B, "cart"
        /// becomes B + "cart" and is kept. An absolute URL on another host resolves to itself,
        /// fails the prefix check and gives "/". Null or empty also gives "/".
        /// </summary>
        private string GetLocalReturnUrl(string returnUrl)
        {
            if (string.IsNullOrEmpty(returnUrl))
                return "/";

            var baseUri = new Uri(_navigationManager.BaseUri);
            // TryCreate with a base accepts both relative paths and absolute URLs. A string it
            // cannot parse returns false and falls through to "/".
            if (Uri.TryCreate(baseUri, returnUrl, out var target)
                && target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
            {
                return target.AbsoluteUri;
            }

            return "/";
        }

        /// <summary>
        /// The re-render is queued through InvokeAsync without awaiting, so LoginUser goes straight
        /// on to the sign-in call.
        /// </summary>
        private void EnableButton(bool enable)
        {
            IsLoading = !enable;
            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }

        /// <summary>
        /// A parent that binds RegisterClick takes over the link. Otherwise the page routes
        /// client-side to the sign-up page.
        /// </summary>
        public void Register()
        {
            if (RegisterClick.HasDelegate == false)
                _navigationManager.NavigateTo($"/SignUp", forceLoad: false);
            else
                RegisterClick.InvokeAsync(this);
        }

        /// <summary>
        /// This is optional; when nothing is bound, HasDelegate is false and Register navigates
        /// instead.
        /// </summary>
        [Parameter]
        public EventCallback RegisterClick { get; set; }
        
        [Inject]
        private IBusinessSettings _businessSettings { get; set; }
        [Inject]
        private ILoginViewModel _loginViewModel { get; set; }
        [Inject]
        private NavigationManager _navigationManager { get; set; }
    }
}

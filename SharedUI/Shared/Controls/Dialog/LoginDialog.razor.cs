/*
 * Login form shown inside the dialog host. On init it copies the current user's email into the
 * view model, so only the password is typed. Submitting runs LoginUser, which checks that a
 * password is present, awaits the view model's login and either shows an error label or raises
 * OnLogin with true. IsLoading disables both buttons while the login call is pending, and
 * LoginError with Message drive the error label. The close button raises OnLogin with false,
 * leaving the parent to hide the dialog.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Icons;

namespace SharedUI.Shared.Controls.Dialog
{
    public class LoginDialog : ComponentBase
    {
        /// <summary>
        /// Raised with true only after a successful login and with false from the close button; a
        /// failed attempt raises nothing, so the dialog stays open.
        /// </summary>
        [Parameter]
        public EventCallback<bool> OnLogin { get; set; }

        [Inject]
        private ILocalizationService _localizationService { get; set; }

        [Inject]
        private IInfoUser _infoUser { get; set; }

        /// <summary>
        /// Serves as the form model and holds UserName, Password and the outcome of the last login.
        /// </summary>
        [Inject]
        private ILoginViewModel _loginViewModel { get; set; }

        /// <summary>
        /// True while the login call is awaited; bound to the disabled attribute of both buttons.
        /// </summary>
        private bool IsLoading { get; set; }
        /// <summary>
        /// Decides whether the error label is rendered; Message supplies its text.
        /// </summary>
        private bool LoginError { get; set; }

        private string Message { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<EditForm>(0);
            // With OnSubmit, the EditForm passes every submit to LoginUser without running
            // validation itself, so the password check in LoginUser is what stops an empty submit.
            __builder.AddComponentParameter(1, "OnSubmit", (object)EventCallback.Factory.Create<EditContext>(this, LoginUser));
            __builder.AddComponentParameter(2, "EditContext", (object)new EditContext(_loginViewModel));
            __builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(context => __builder2 =>
            {
                // Checks data annotations across the view model's object graph, including nested
                // properties.
                __builder2.OpenComponent<ObjectGraphDataAnnotationsValidator>(4);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(5, "\r\n\r\n    ");
                __builder2.OpenElement(6, "div");
                __builder2.AddAttribute(7, "class", "login-dialog");
                {
                    __builder2.OpenElement(8, "div");
                    __builder2.AddAttribute(9, "class", "mc-row");
                    {
                        __builder2.OpenElement(10, "div");
                        __builder2.AddAttribute(11, "class", "mc-col-12");
                        {
                            __builder2.OpenElement(12, "h3");
                            __builder2.AddAttribute(13, "class", "main-color text-center");
                            __builder2.OpenElement(14, "strong");
                            __builder2.AddContent(15, _localizationService.GetString("SignIn"));
                            __builder2.CloseElement();
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(16, "\r\n\r\n                ");

                            __builder2.OpenElement(17, "div");
                            __builder2.AddAttribute(18, "class", "input-group simply-control border-radius-100 border-0 py-2 my-4");
                            {
                                __builder2.OpenElement(19, "span");
                                __builder2.AddAttribute(20, "class", "input-group-text border-0");
                                __builder2.OpenComponent<PhosphorIcon>(21);
                                __builder2.AddComponentParameter(22, "IconName", (object)PhosphorIconNames.Envelope);
                                __builder2.AddComponentParameter(23, "Weight", (object)IconWeight.Light);
                                __builder2.AddComponentParameter(24, "CssClass", (object)"ph-xl align-middle");
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                                __builder2.AddMarkupContent(25, "\r\n                    ");
                                __builder2.OpenElement(26, "input");
                                __builder2.AddAttribute(27, "type", "text");
                                __builder2.AddAttribute(28, "class", "form-control mc-input border-0");
                                __builder2.AddAttribute(29, "placeholder", "usuario@correo.example o 50500000000");
                                // An attribute with no value renders as a bare readonly flag, so
                                // the user name copied in OnInitialized cannot be edited here.
                                __builder2.AddAttribute(30, "readonly");
                                __builder2.AddAttribute(31, "value", BindConverter.FormatValue(_loginViewModel.UserName));
                                // The binder writes the field back into UserName on change, and
                                // SetUpdatesAttributeName tells the renderer that this handler
                                // updates the value attribute.
                                __builder2.AddAttribute(32, "onchange", EventCallback.Factory.CreateBinder(this, __value => _loginViewModel.UserName = __value, _loginViewModel.UserName));
                                __builder2.SetUpdatesAttributeName("value");
                                __builder2.CloseElement();
                            }
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(33, "\r\n\r\n                ");

                            __builder2.OpenElement(34, "div");
                            __builder2.AddAttribute(35, "class", "input-group simply-control border-radius-100 border-0 py-2 mb-4");
                            {
                                __builder2.OpenElement(36, "span");
                                __builder2.AddAttribute(37, "class", "input-group-text border-0");
                                __builder2.OpenComponent<PhosphorIcon>(38);
                                __builder2.AddComponentParameter(39, "IconName", (object)PhosphorIconNames.Lock);
                                __builder2.AddComponentParameter(40, "Weight", (object)IconWeight.Light);
                                __builder2.AddComponentParameter(41, "CssClass", (object)"ph-xl align-middle");
                                __builder2.CloseComponent();
                                __builder2.CloseElement();
                                __builder2.AddMarkupContent(42, "\r\n                    ");
                                __builder2.OpenElement(43, "input");
                                __builder2.AddAttribute(44, "type", "password");
                                __builder2.AddAttribute(45, "class", "form-control mc-input border-0");
                                __builder2.AddAttribute(46, "placeholder", _localizationService.GetString("Password"));
                                __builder2.AddAttribute(47, "autocomplete", "off");
                                __builder2.AddAttribute(48, "value", BindConverter.FormatValue(_loginViewModel.Password));
                                // Password is written from the field when the browser raises
                                // change, not on every keystroke.
                                __builder2.AddAttribute(49, "onchange", EventCallback.Factory.CreateBinder(this, __value => _loginViewModel.Password = __value, _loginViewModel.Password));
                                __builder2.SetUpdatesAttributeName("value");
                                __builder2.CloseElement();
                            }
                            __builder2.CloseElement();

                            // LoginError is set by LoginUser, either for an empty password or for
                            // a failed login.
                            if (LoginError)
                            {
                                __builder2.OpenElement(50, "label");
                                __builder2.AddAttribute(51, "class", "mc-error");
                                __builder2.AddContent(52, Message);
                                __builder2.CloseElement();
                            }
                        }
                        __builder2.CloseElement();
                        __builder2.AddMarkupContent(53, "\r\n            ");

                        __builder2.OpenElement(54, "div");
                        __builder2.AddAttribute(55, "class", "mc-col-12 flex-row gap-1 justify-content-center");
                        {
                            __builder2.OpenElement(56, "button");
                            __builder2.AddAttribute(57, "class", "mc-btn mc-btn-primary mc-btn-outline");
                            __builder2.AddAttribute(58, "type", "button");
                            // A type of button keeps this from submitting the form; Close raises
                            // OnLogin with false.
                            __builder2.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Close));
                            __builder2.AddAttribute(60, "disabled", IsLoading);
                            __builder2.AddContent(61, "Cerrar");
                            __builder2.CloseElement();
                            __builder2.AddMarkupContent(62, "\r\n                ");
                            __builder2.OpenElement(63, "button");
                            __builder2.AddAttribute(64, "class", "mc-btn mc-btn-primary");
                            // Submit routes through the EditForm's OnSubmit to LoginUser;
                            // disabling it while IsLoading blocks a second attempt during a
                            // pending one.
                            __builder2.AddAttribute(65, "type", "submit");
                            __builder2.AddAttribute(66, "disabled", IsLoading);
                            __builder2.AddMarkupContent(67, "Iniciar sesión");
                            __builder2.CloseElement();
                        }
                        __builder2.CloseElement();
                    }
                    __builder2.CloseElement();
                }
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }

        /// <summary>
        /// Runs once before the first render, so the read-only field already shows the email when
        /// the form appears.
        /// </summary>
        protected override void OnInitialized()
        {
            base.OnInitialized();
            _loginViewModel.UserName = _infoUser.Email;
        }

        /// <summary>
        /// Called from the form submit; the order is password check, locked buttons, awaited login,
        /// unlocked buttons, then error or success handling.
        /// </summary>
        public async Task LoginUser()
        {
            // A null or empty password stops here with a fixed message: no login call is made and
            // OnLogin is not raised.
            if(string.IsNullOrEmpty(_loginViewModel.Password))
            {
                LoginError = true;
                Message = "Contraseña requerida";
                return;
            }

            // Sets IsLoading and queues a re-render so the buttons appear disabled during the
            // await.
            EnableButton(false);
            // The result is stored on the view model as well as used below.
            _loginViewModel.LoginWasSuccesful = await _loginViewModel.LoginUser();
            EnableButton(true);

            // On success this resets LoginError to false, which hides any label left over from an
            // earlier attempt.
            LoginError = !_loginViewModel.LoginWasSuccesful;

            if (LoginError)
            {
                // Message is replaced only on failure; after a success the old text remains but is
                // not rendered.
                Message = _localizationService.GetString("UserOrPasswordIncorrect");
            }

            if (_loginViewModel.LoginWasSuccesful)
            {
                // The dialog service's wrapper forwards this true to the login action it was
                // given.
                await OnLogin.InvokeAsync(true);
            }
        }

        /// <summary>
        /// The flag is inverted: EnableButton(false) sets IsLoading to true, which disables both
        /// buttons on the next render. InvokeAsync runs StateHasChanged on the renderer's context,
        /// and its task is not awaited.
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
        /// Only reports false to the parent; closing the dialog is left to whoever handles OnLogin.
        /// </summary>
        public async Task Close()
        {
            await OnLogin.InvokeAsync(false);
        }
    }
}

/*
 * Renders a sign-up form by hand with RenderTreeBuilder and registers the user through the
 * injected register view model. OnInitialized sets the default phone prefix and wraps the view
 * model in the EditContext the form needs. It also checks any referralId in the query string and
 * starts loading dialing codes, whose callback fills the country select and flag and triggers a
 * rerender. Submitting the form calls Register, which validates and calls RegisterUser. On an
 * existing account or a failure it shows a dialog; otherwise it accepts the referral, tracks the
 * sign-up and reloads at a local returnUrl. Rendering and the async callbacks share state through
 * the view model and the IsLoading, PhoneCode and FlagSelected members.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Extensions;
using SharedUI.Analytics.Services;
using SharedUI.Extensions;
using System.Linq.Expressions;
using System.Web;

namespace SharedUI.Pages.Account
{
    [Route("/SignUp")]
    public class SignUpPage : ComponentBase
    {
        /// <summary>
        /// Shared by the phone group and every AddTextInput row so all input rows get the same
        /// wrapper styling.
        /// </summary>
        private const string InputGroupClass = "flex-nowrap input-group simply-control border-radius-100 border-0 py-2";

        [Inject] IInfoUser _infoUser { get; set; }
        [Inject] IBusinessFeed _businessFeed { get; set; }
        [CascadingParameter] public Shared.Controls.Dialog.DialogService DialogService { get; set; }
        [Inject] ILocalizationService _localizationService { get; set; }
        [Inject] IUserReferralsFeed _userReferrals { get; set; }
        [Inject] IAnalyticsService _analyticsService { get; set; }
        [Inject] IBusinessSettings _businessSettings { get; set; }
        [Inject] NavigationManager _navigationManager { get; set; }
        [Parameter] public EventCallback LoginClick { get; set; }
        /// <summary>
        /// Holds every field of the form and performs the registration; EditContext wraps this same
        /// instance, so bound inputs and validation see the same values.
        /// </summary>
        [Inject] IRegisterViewModel _registerViewModel { get; set; }
        public EditContext EditContext { get; set; }
        /// <summary>
        /// Calling-code entry matching the current prefix; its MaxLength limits the phone input,
        /// and it is null until the codes load or when no entry matches.
        /// </summary>
        public CountryCallingCodeModel PhoneCode { get; set; }
        public List<CountryCallingCodeModel> CallingCodes { get; set; }
        /// <summary>
        /// Image source of the selected country's flag, set by GetDataList and ChangeCallingCode.
        /// </summary>
        private string FlagSelected { get; set; }
        /// <summary>
        /// Parsed from the current URI's query on every access; null when the page was opened
        /// without a referralId parameter.
        /// </summary>
        private string ReferralId => HttpUtility.ParseQueryString(new Uri(_navigationManager.Uri).Query)["referralId"];
        /// <summary>
        /// True while Register runs; it swaps the submit button for a disabled spinner button so
        /// the form cannot be submitted twice.
        /// </summary>
        private bool IsLoading { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddContent(0, ReferralId);
            builder.OpenComponent<EditForm>(1);
            builder.AddAttribute(2, "EditContext", EditContext);
            // OnSubmit rather than OnValidSubmit is used, so the form does not validate on its
            // own; Register calls EditContext.Validate itself after showing the spinner.
            builder.AddAttribute(3, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(Register)));
            // The fragment ignores its context argument because BuildForm reads the EditContext
            // member directly.
            builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(context => BuildForm));
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits the whole form body. Sequence numbers are fixed literals so the renderer can diff
        /// frames between renders. The helpers open a region, which gives their inner frames a
        /// separate numbering that restarts at 0.
        /// </summary>
        private void BuildForm(RenderTreeBuilder builder)
        {
            // Checks the view model's data annotations, including nested objects, whenever
            // EditContext.Validate runs.
            builder.OpenComponent<ObjectGraphDataAnnotationsValidator>(0);
            builder.CloseComponent();

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "mc-card-body secondary-font");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "image-business-logo");
            builder.OpenElement(5, "a");
            builder.AddAttribute(6, "href", "/");
            builder.OpenComponent<TelvoFen.Components.Shared.Controls.LazyLoadImage>(7);
            builder.AddAttribute(8, "Src", "https://s3.amazonaws.com/" + _businessSettings.BusinessLogo);
            builder.AddAttribute(9, "Alt", _businessSettings.BusinessName);
            builder.AddAttribute(10, "OnError", false);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            AddLabel(builder, 11, "account-title-header text-center", "Welcome");
            AddLabel(builder, 12, "account-title-header account-subtitle-header text-center", "SignUp");

            // The name rows use an empty placeholder, while the later rows take localized
            // placeholder text.
            AddTextInput(builder, 13, "FirstName", () => _registerViewModel.FirstName, _registerViewModel.FirstName,
                value => _registerViewModel.FirstName = value, "text", "");
            AddTextInput(builder, 14, "LastName", () => _registerViewModel.LastName, _registerViewModel.LastName,
                value => _registerViewModel.LastName = value, "text", "");

            // The phone row is built inline instead of through AddTextInput because it adds a flag
            // image, a read-only prefix box and a calling-code select beside the number input.
            AddLabel(builder, 15, "mc-input-title", "PhoneNumber");
            AddValidationMessage(builder, 16, () => _registerViewModel.PhoneNumber);
            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", InputGroupClass);
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "form-group mc-form-group border-0 flex-fill");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "input-group border-0 p-0 input-phone");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "input-group-text border-0");
            builder.OpenElement(25, "img");
            builder.AddAttribute(26, "src", FlagSelected);
            builder.AddAttribute(27, "class", "country-icon");
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(28, "input");
            builder.AddAttribute(29, "type", "text");
            builder.AddAttribute(30, "class", "form-control p-0 bg-white");
            builder.AddAttribute(31, "value", _registerViewModel.PrefixPhoneCode);
            // Added without a value, so the prefix box renders with the disabled boolean attribute
            // and only displays PrefixPhoneCode.
            builder.AddAttribute(32, "disabled");
            builder.CloseElement();
            builder.OpenElement(33, "select");
            builder.AddAttribute(34, "class", "mc-select");
            builder.AddAttribute(35, "value", _registerViewModel.PrefixPhoneCode);
            // A change goes to ChangeCallingCode, which updates PhoneCode, the flag and
            // PrefixPhoneCode together instead of binding only the value.
            builder.AddAttribute(36, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeCallingCode));
            // Before the dialing codes arrive, CallingCodes is null, so the select renders with no
            // options rather than throwing. Every option reuses sequence numbers 37 to 39, the
            // usual pattern for frames emitted in a loop.
            foreach (var code in CallingCodes ?? new List<CountryCallingCodeModel>())
            {
                builder.OpenElement(37, "option");
                builder.AddAttribute(38, "value", code.CallingCode);
                builder.AddContent(39, $"{code.CountryName} ({code.CallingCode})");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(40, "input");
            builder.AddAttribute(41, "type", "tel");
            builder.AddAttribute(42, "class", "form-control mc-input border-0");
            builder.AddAttribute(43, "placeholder", "");
            // When PhoneCode is null the attribute value is null, and Blazor omits the maxlength
            // attribute, leaving the field without a length limit.
            builder.AddAttribute(44, "maxlength", PhoneCode?.MaxLength);
            builder.AddAttribute(45, "value", BindConverter.FormatValue(_registerViewModel.PhoneNumber));
            // Two-way binding by hand: CreateBinder converts the change event's string and passes
            // it to the setter. SetUpdatesAttributeName tells the renderer that this handler
            // updates value, so the DOM value stays in sync.
            builder.AddAttribute(46, "onchange", EventCallback.Factory.CreateBinder(this, value => _registerViewModel.PhoneNumber = value, _registerViewModel.PhoneNumber));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            AddTextInput(builder, 47, "Identification", () => _registerViewModel.Identification, _registerViewModel.Identification,
                value => _registerViewModel.Identification = value, "text", _localizationService.GetString("IdentificationSample"));
            AddTextInput(builder, 48, "Email", () => _registerViewModel.EmailAddress, _registerViewModel.EmailAddress,
                value => _registerViewModel.EmailAddress = value, "email", _localizationService.GetString("EmailPlaceholder"));
            AddTextInput(builder, 49, "Password", () => _registerViewModel.Password, _registerViewModel.Password,
                value => _registerViewModel.Password = value, "password", _localizationService.GetString("Password"));

            // RegisterWasSuccesful starts as true in OnInitialized, so this error label appears
            // only after a failed RegisterUser call.
            if (!_registerViewModel.RegisterWasSuccesful)
            {
                AddLabel(builder, 50, "mc-error", "ErrorRegisteringUser");
            }

            // The spinner button has type button and is disabled, so it cannot submit. The normal
            // button has no type, which makes it submit the form and trigger Register.
            if (IsLoading)
            {
                builder.AddMarkupContent(51, "<button class=\"mc-btn mc-btn-primary account-login primary-font\" type=\"button\" disabled><i class=\"fa fa-spinner fa-spin\"></i></button>");
            }
            else
            {
                builder.OpenElement(52, "button");
                builder.AddAttribute(53, "class", "mc-btn mc-btn-primary account-login primary-font");
                builder.AddContent(54, _localizationService.GetString("SignUp"));
                builder.CloseElement();
            }

            builder.OpenElement(55, "label");
            builder.AddAttribute(56, "class", "account-register");
            builder.AddContent(57, _localizationService.GetString("DoYouAlreadyHaveAnAccount"));
            builder.OpenElement(58, "span");
            // Login either delegates to a LoginClick handler supplied by the parent or navigates
            // to the sign-in page.
            builder.AddAttribute(59, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Login));
            builder.AddContent(60, _localizationService.GetString("SignIn"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Wraps a localized label in its own region so callers pass a single sequence number;
        /// textKey is a localization key, not display text.
        /// </summary>
        private void AddLabel(RenderTreeBuilder builder, int sequence, string cssClass, string textKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddContent(2, _localizationService.GetString(textKey));
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The expression, not the value, lets ValidationMessage find the field in the cascaded
        /// EditContext and show that property's errors.
        /// </summary>
        private static void AddValidationMessage(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<ValidationMessage<string>>(0);
            builder.AddAttribute(1, "For", field);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds one labelled row: a localized title, a validation message and an input bound
        /// through setValue. field, value and setValue must all refer to the same view-model
        /// property, or validation and display disagree. The email row, for example, passes the
        /// EmailAddress expression, its current value, its setter and type email.
        /// </summary>
        private void AddTextInput(RenderTreeBuilder builder, int sequence, string titleKey, Expression<Func<string>> field,
            string value, Action<string> setValue, string type, string placeholder)
        {
            builder.OpenRegion(sequence);
            AddLabel(builder, 0, "mc-input-title", titleKey);
            AddValidationMessage(builder, 1, field);
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", InputGroupClass);
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", type);
            builder.AddAttribute(6, "class", "form-control mc-input border-0");
            builder.AddAttribute(7, "placeholder", placeholder);
            builder.AddAttribute(8, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(9, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Falls back to a fixed default prefix when the user info has none; GetDataList later
            // matches this prefix to choose PhoneCode and the flag.
            _registerViewModel.PrefixPhoneCode = _infoUser.PrefixPhoneCode ?? "+505";
            // Must exist before the first render, because BuildRenderTree hands it to EditForm.
            EditContext = new EditContext(_registerViewModel);
            // Hides the error label until a registration attempt fails.
            _registerViewModel.RegisterWasSuccesful = true;

            if (!string.IsNullOrEmpty(ReferralId))
            {
                // Validation does not block initialization; when the result is false a dialog
                // reports that the referral program is unavailable, and the form stays usable.
                _userReferrals.Validate(ReferralId).RunAsync(result =>
                {
                    if (!result)
                        DialogService?.ShowConfirmation("Error", $"Lo sentimos, El programa de referidos ya no esta disponible.", acceptText: _localizationService.GetString("Ok"));
                });
            }

            GetDataList();
        }

        private void GetDataList()
        {
            // The callback fills the phone members once the codes arrive. It requests a rerender
            // through InvokeAsync because the first render has already happened without them.
            _businessFeed.GetDialingCodes().RunAsync(callingCodes =>
            {
                PhoneCode = callingCodes?.Find((CountryCallingCodeModel c) => c.CallingCode == _registerViewModel.PrefixPhoneCode);
                // If the list is null or no code matches the prefix, a fixed fallback flag image
                // is used.
                FlagSelected = callingCodes?.FirstOrDefault(d => d.CallingCode == _registerViewModel.PrefixPhoneCode)?.Icon ?? "https://assets.example/country-flags/ni.png";
                CallingCodes = callingCodes;
                InvokeAsync(() => StateHasChanged());
            });
        }

        /// <summary>
        /// e.Value is the chosen option's calling code; PhoneCode, the flag and PrefixPhoneCode are
        /// all taken from the matching entry in CallingCodes.
        /// </summary>
        public void ChangeCallingCode(ChangeEventArgs e)
        {
            PhoneCode = CallingCodes?.Find((CountryCallingCodeModel c) => c.CallingCode == (string)e.Value);
            FlagSelected = CallingCodes?.Find((CountryCallingCodeModel c) => c.CallingCode == (string)e.Value).Icon;
            _registerViewModel.PrefixPhoneCode = PhoneCode?.CallingCode;
            InvokeAsync(() => StateHasChanged());
        }

        /// <summary>
        /// Rerenders right away so the spinner or button change shows before Register awaits
        /// anything.
        /// </summary>
        public void Loading(bool loading)
        {
            IsLoading = loading;
            StateHasChanged();
        }

        public async Task Register()
        {
            Loading(true);
            // When any annotation fails, the button is restored and the validator shows messages
            // beside the fields; nothing is sent.
            if (!this.EditContext.Validate())
            {
                Loading(false);
                return;
            }

            // Identification is sent as a custom field, and a null value becomes an empty string.
            _registerViewModel.CustomFields = new Dictionary<string, string>
            {
                { "Identification", _registerViewModel.Identification ?? string.Empty }
            };
            (bool result, bool userExits) result = await _registerViewModel.RegisterUser();

            // RegisterUser returns whether registration succeeded and whether the account already
            // exists; storing the success flag drives the error label in BuildForm.
            _registerViewModel.RegisterWasSuccesful = result.result;

            // The existing-account case is checked before general failure, so it gets its own
            // dialog naming the entered email and phone.
            if (result.userExits)
            {
                Loading(false);
                DialogService?.ShowConfirmation("Error", $"Ya existe una cuenta con el correo '{_registerViewModel.EmailAddress}' o Teléfono {_registerViewModel.PhoneNumber}",
                    acceptText: _localizationService.GetString("Ok"));
            }
            else if (!_registerViewModel.RegisterWasSuccesful)
            {
                Loading(false);
                DialogService?.ShowConfirmation("Error", $"Lo sentimos. Ha ocurrido un erro registrando la usuario.",
                    acceptText: _localizationService.GetString("Ok"));
            }
            else
            {

            // On success the referral is accepted only when the URL carried a referralId. Loading
            // is not reset here because the page is reloaded.
            if(!string.IsNullOrEmpty(ReferralId))
            {
                    await _userReferrals.Accept(ReferralId);
                }


                // Records the sign-up with its method label before leaving the page.
                await _analyticsService.TrackSignUpEvent("EmailAndPassword");
                var returnUrl = HttpUtility.ParseQueryString(new Uri(_navigationManager.Uri).Query)["returnUrl"];
                // forceLoad true makes the browser do a full page load rather than in-app
                // navigation.
                _navigationManager.NavigateTo(GetLocalReturnUrl(returnUrl), true);
            }
        }

        /// <summary>
        /// Keeps redirects on this site: returnUrl is resolved against BaseUri and accepted only if
        /// the absolute result still starts with it. With the base at the site root, a returnUrl of
        /// /orders resolves under it and is returned as an absolute URI. An absolute URL on another
        /// host fails the prefix check and gives /, and a null or empty returnUrl also gives /.
        /// </summary>
        private string GetLocalReturnUrl(string returnUrl)
        {
            if (string.IsNullOrEmpty(returnUrl))
                return "/";

            var baseUri = new Uri(_navigationManager.BaseUri);
            if (Uri.TryCreate(baseUri, returnUrl, out var target)
                && target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
                return target.AbsoluteUri;

            return "/";
        }

        /// <summary>
        /// Uses the parent's LoginClick when one is bound, so an embedding component can handle
        /// sign-in itself; otherwise it navigates to /SignIn.
        /// </summary>
        public void Login()
        {
            if (!LoginClick.HasDelegate)
                _navigationManager.NavigateTo("/SignIn");
            else
                LoginClick.InvokeAsync(this);
        }
    }
}

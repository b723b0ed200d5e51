/*
 * Renders the signed-in customer's account form in code and saves edits to name and phone. On init
 * the model is filled from the injected user info, and the dialing-code list is fetched without
 * waiting; its callback sets the current code, the flag image and the option list, then asks for a
 * re-render. Picking a code in the select updates the prefix, the flag and the phone length limit
 * together. Submitting validates the EditContext and sends the model through the account feed; on
 * success it copies the saved values back into the shared user info and shows a confirmation
 * dialog.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Icons;
using TelvoFen.Shared.DTO.Business;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models.Account;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Services;
using SharedUI.Extensions;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;

namespace SharedUI.Pages.Account
{

    #region Binding Account
    /// <summary>
    /// Routed at /myaccount and guarded by Authorize, so the user info read below is expected to
    /// describe a signed-in customer.
    /// </summary>
    [Authorize]
    [Route("/myaccount")]
    public class UpdateMyAccount : ComponentBase
    {
        #region Properties

        private string Terms { get; set; }
        public Modal ModalTerms
        { get; set; }
        #endregion

        #region Injects

        /// <summary>
        /// Sends the edited model in SubmitForm and reports the outcome as a bool.
        /// </summary>
        [Inject]
        private TelvoFen.Shared.Feed.IAccountFeed _accountFeed { get; set; }

        /// <summary>
        /// Shared user details: they seed the form on init and receive the saved values after a
        /// successful update, so later reads return the new name and phone.
        /// </summary>
        [Inject]
        private IInfoUser _infoUser
        {
            get; set;
        }
        #endregion

        #region Binding

        /// <summary>
        /// Built on Model in OnInitialized and handed to the EditForm. Validation state and field
        /// messages live here, so it must wrap the same Model instance the inputs write to.
        /// </summary>
        public EditContext EditContext
        { get; set; }

        [Inject]
        private ILocalizationService _localizationService
        { get; set; }

        /// <summary>
        /// Supplied by an ancestor as a cascading value; used only for the success confirmation.
        /// </summary>
        [CascadingParameter]
        public DialogService DialogService
        { get; set; }
        /// <summary>
        /// Edited copy of the user's details that the inputs write into and that is sent on submit;
        /// _infoUser stays unchanged until the save succeeds.
        /// </summary>
        public UpdateMyAccountModel Model { get; set; }

        /// <summary>
        /// Null until the dialing-code fetch returns; rendering treats null as an empty list, so
        /// the select starts with no options.
        /// </summary>
        public List<CountryCallingCodeModel> CallingCodes { get; set; }
        /// <summary>
        /// Entry for the chosen prefix; its MaxLength caps the phone input.
        /// </summary>
        public CountryCallingCodeModel PhoneCode { get; set; }

        public List<BusinessGenderModel> Genders { get; set; }

        /// <summary>
        /// True while an update request is in flight; it disables the submit button so the form
        /// can't be sent twice.
        /// </summary>
        public bool Processing { get; set; }


        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Values are copied from the user info rather than bound to it, so abandoned edits
            // don't reach the shared state. A missing stored prefix falls back to the default
            // given here, and the select and placeholder then show that default.
            Model = new()
            {
                PhoneNumber = _infoUser.PhoneNumber,
                FirstName = _infoUser.Name,
                LastName = _infoUser.LastName,
                PrefixPhoneCode = _infoUser.PrefixPhoneCode ?? "+505",
            };
            // Created after Model is filled, so validation tracks the populated instance.
            EditContext = new(Model);

            // Not awaited, so the first render shows the form before the codes arrive.
            GetDataList();
        }

        private void GetDataList()
        {
            _businessFeed.GetDialingCodes().RunAsync(callingCodes =>
            {
                // PhoneCode and the flag below both use the model's prefix, which already holds
                // the fallback, so the length limit matches the prefix that is shown.
                PhoneCode = callingCodes?.Find(c => c.CallingCode == Model.PrefixPhoneCode);

                // When the list is null or has no entry for the prefix, a fixed default flag image
                // is used.
                FlagSelected = callingCodes?.FirstOrDefault(d => d.CallingCode == Model.PrefixPhoneCode)?.Icon ?? "https://assets.example/country-flags/ni.png";

                CallingCodes = callingCodes;
                // The callback may run outside the renderer's context, so the re-render goes
                // through InvokeAsync.
                InvokeAsync(() =>
                {
                    StateHasChanged();
                });
            });
        }

        private async Task SubmitForm()
        {
            // Runs the validator registered inside the form; failures show through the
            // ValidationMessage components and nothing is sent.
            if (!EditContext.Validate())
                return;

            // Set before the await, so the render that happens when the handler yields shows the
            // button disabled.
            Processing = true;

            var success = await _accountFeed.UpdateAccount(Model);

            if (success)
            {
                // User info changes only after the server reports success. FullName joins first
                // and last name with one space, so X and Y give "X Y".
                _infoUser.FullName = Model.FirstName + " " + Model.LastName;
                _infoUser.LastName = Model.LastName;
                _infoUser.Name = Model.FirstName;
                _infoUser.PhoneNumber = Model.PhoneNumber;
                _infoUser.PrefixPhoneCode = Model.PrefixPhoneCode;
                var customFieldName = _infoUser.CustomFields;
            }

            // The empty primary text leaves the localized Ok as the dialog's only button label.
            if (success)
                DialogService.ShowConfirmation("Actualizada", "Su cuenta ha sido actualizada correctamente", CancelText: _localizationService.GetString("Ok"), PrimaryText: string.Empty);

            // Cleared in both outcomes, so the button re-enables for a retry when the update
            // fails.
            Processing = false;
        }

        /// <summary>
        /// Wraps an EditForm in a section. SubmitForm is wired as plain OnSubmit, so validation
        /// happens inside SubmitForm rather than through OnValidSubmit. Sequence numbers are fixed
        /// per source position so the diff can match frames across renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "px-3 secondary-font min-content");
            builder.OpenComponent<EditForm>(2);
            builder.AddComponentParameter(3, "EditContext", EditContext);
            builder.AddComponentParameter(4, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitForm));
            // The form's context argument is ignored; the fragment renders against this
            // component's EditContext, which is the one passed above.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            // Must sit inside the form to attach to its EditContext; this variant also walks
            // nested objects marked for complex validation.
            builder.OpenComponent<ObjectGraphDataAnnotationsValidator>(6);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\r\n\r\n        ");

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "input-group simply-control-disabled border-radius-100 border-0 py-2 my-4");
            // AddIcon takes six sequence numbers, 10 through 15, so the next literal is 16.
            AddIcon(builder, 10, PhosphorIconNames.Envelope, "input-group-text border-0");
            builder.AddMarkupContent(16, "\r\n            ");
            builder.OpenElement(17, "input");
            builder.AddAttribute(18, "type", "email");
            builder.AddAttribute(19, "class", "form-control mc-input border-0");
            // Email is shown for reference only; disabled and readonly keep it out of editing.
            builder.AddAttribute(20, "disabled");
            builder.AddAttribute(21, "readonly");
            builder.AddAttribute(22, "value", BindConverter.FormatValue(_infoUser.Email));
            builder.AddAttribute(23, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _infoUser.Email = value, _infoUser.Email));
            // Tells the renderer that the onchange binder updates value, so its copy of that
            // attribute stays in step with the browser.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n\r\n        ");

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "input-group simply-control border-radius-100 border-0 py-2 my-4");
            AddIcon(builder, 27, PhosphorIconNames.User, "input-group-text border-0");
            builder.AddMarkupContent(33, "\r\n            ");
            // The validation message takes 34–35 and the name input takes 37–42, leaving 36 and 43
            // for the markup between them.
            AddValidationMessage(builder, 34, () => Model.FirstName);
            builder.AddMarkupContent(36, "\r\n            ");
            AddNameInput(builder, 37, "FirstName", Model.FirstName, value => Model.FirstName = value);
            builder.CloseElement();
            builder.AddMarkupContent(43, "\r\n\r\n        ");

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "input-group simply-control border-radius-100 border-0 py-2 my-4");
            AddIcon(builder, 46, PhosphorIconNames.User, "input-group-text border-0");
            builder.AddMarkupContent(52, "\r\n            ");
            AddValidationMessage(builder, 53, () => Model.LastName);
            builder.AddMarkupContent(55, "\r\n            ");
            AddNameInput(builder, 56, "LastName", Model.LastName, value => Model.LastName = value);
            builder.CloseElement();
            builder.AddMarkupContent(62, "\r\n\r\n        ");

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "flex-nowrap input-group simply-control border-radius-100 border-0 py-2 my-4");
            AddIcon(builder, 65, PhosphorIconNames.Phone, "input-group-text border-0 d-none d-sm-block");
            builder.AddMarkupContent(71, "\r\n            ");
            AddValidationMessage(builder, 72, () => Model.PhoneNumber);
            builder.AddMarkupContent(74, "\r\n            ");
            builder.OpenElement(75, "div");
            builder.AddAttribute(76, "class", "form-group mc-form-group border-0 flex-fill");
            builder.OpenElement(77, "div");
            builder.AddAttribute(78, "class", "input-group border-0 p-0 input-phone");
            builder.OpenElement(79, "span");
            builder.AddAttribute(80, "class", "input-group-text border-0");
            builder.OpenElement(81, "img");
            // FlagSelected is null until the codes load, so the img has no src on the first
            // render.
            builder.AddAttribute(82, "src", FlagSelected);
            builder.AddAttribute(83, "class", "country-icon");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(84, "\r\n                    ");
            builder.OpenElement(85, "input");
            builder.AddAttribute(86, "type", "text");
            builder.AddAttribute(87, "class", "form-control p-0 bg-white");
            // Read-only mirror of the current prefix beside the flag.
            builder.AddAttribute(88, "value", Model.PrefixPhoneCode);
            builder.AddAttribute(89, "disabled");
            builder.CloseElement();
            builder.AddMarkupContent(90, "\r\n                    ");
            builder.OpenElement(91, "select");
            builder.AddAttribute(92, "class", "mc-select");
            // The selected option follows the model's prefix; ChangeCallingCode updates the prefix
            // directly instead of a binder.
            builder.AddAttribute(93, "value", Model.PrefixPhoneCode);
            builder.AddAttribute(94, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ChangeCallingCode));
            // Every option reuses sequences 95–100; a loop may repeat the same fixed numbers.
            foreach (var callingCode in CallingCodes ?? new List<CountryCallingCodeModel>())
            {
                builder.OpenElement(95, "option");
                builder.AddAttribute(96, "value", callingCode.CallingCode);
                builder.AddContent(97, callingCode.CountryName);
                builder.AddContent(98, " (");
                builder.AddContent(99, callingCode.CallingCode);
                builder.AddContent(100, ")");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(101, "\r\n                ");
            builder.OpenElement(102, "input");
            builder.AddAttribute(103, "type", "tel");
            builder.AddAttribute(104, "class", "form-control mc-input border-0");
            // Both localized strings are joined and then formatted with the prefix as argument
            // zero, so a {0} in either text shows the current calling code.
            builder.AddAttribute(105, "placeholder", string.Format(_localizationService.GetString("PhoneNumber") + " " + _localizationService.GetString("PhoneNumberPlaceholder"), Model.PrefixPhoneCode));
            // A null PhoneCode or MaxLength leaves the attribute out, because null attribute
            // values are not rendered.
            builder.AddAttribute(106, "maxlength", (object)PhoneCode?.MaxLength);
            builder.AddAttribute(107, "value", BindConverter.FormatValue(Model.PhoneNumber));
            builder.AddAttribute(108, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.PhoneNumber = value, Model.PhoneNumber));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(109, "\r\n\r\n        ");

            builder.OpenElement(110, "div");
            builder.AddAttribute(111, "class", "row mt-4 gap-r-1");
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "col");
            builder.OpenElement(114, "button");
            builder.AddAttribute(115, "class", "btn-secundary border-radius-100 w-100 text-nowrap");
            builder.AddAttribute(116, "type", "submit");
            // A false bool omits the disabled attribute and true renders it.
            builder.AddAttribute(117, "disabled", Processing);
            builder.AddContent(118, _localizationService.GetString("Update"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Uses sequence through sequence+5, so callers leave a gap of six numbers after the value
        /// they pass.
        /// </summary>
        private static void AddIcon(RenderTreeBuilder builder, int sequence, PhosphorIconNames iconName, string spanClass)
        {
            builder.OpenElement(sequence, "span");
            builder.AddAttribute(sequence + 1, "class", spanClass);
            builder.OpenComponent<PhosphorIcon>(sequence + 2);
            builder.AddComponentParameter(sequence + 3, "IconName", iconName);
            builder.AddComponentParameter(sequence + 4, "Weight", IconWeight.Light);
            builder.AddComponentParameter(sequence + 5, "CssClass", "ph-xl align-middle");
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Takes two sequence numbers; the expression picks which Model field's messages from the
        /// EditContext are shown.
        /// </summary>
        private static void AddValidationMessage(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field)
        {
            builder.OpenComponent<ValidationMessage<string>>(sequence);
            builder.AddComponentParameter(sequence + 1, "For", field);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses sequence through sequence+5. value is both the displayed text and the binder's
        /// current value, and setValue receives the typed text on change.
        /// </summary>
        private void AddNameInput(RenderTreeBuilder builder, int sequence, string placeholderKey, string value, Action<string> setValue)
        {
            builder.OpenElement(sequence, "input");
            builder.AddAttribute(sequence + 1, "type", "text");
            builder.AddAttribute(sequence + 2, "class", "form-control mc-input border-0");
            builder.AddAttribute(sequence + 3, "placeholder", _localizationService.GetString(placeholderKey));
            builder.AddAttribute(sequence + 4, "value", BindConverter.FormatValue(value));
            builder.AddAttribute(sequence + 5, "onchange", EventCallback.Factory.CreateBinder(this, setValue, value));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
        }

        /// <summary>
        /// Image source for the chosen country, set by the fetch callback and by ChangeCallingCode.
        /// </summary>
        private string FlagSelected { get; set; }

        /// <summary>
        /// Finds the entry whose code equals the chosen option value and updates PhoneCode, the
        /// flag and the model prefix from it, so the length limit, image and prefix box change
        /// together.
        /// </summary>
        public void ChangeCallingCode(ChangeEventArgs e)
        {

            PhoneCode = CallingCodes?.Find(c => c.CallingCode == (string)e.Value);

            FlagSelected = CallingCodes?.Find(c => c.CallingCode == (string)e.Value).Icon;

            Model.PrefixPhoneCode = PhoneCode?.CallingCode;

            InvokeAsync(() =>
            {
                StateHasChanged();
            });
        }
        #endregion Binding
        #region Injects

        [Inject]
        private IAnalyticsService _analyticsService
        { get; set; }

        /// <summary>
        /// Supplies the dialing-code list read in GetDataList.
        /// </summary>
        [Inject]
        private TelvoFen.Shared.Feed.IBusinessFeed _businessFeed
        { get; set; }

        [Inject]
        private IBusinessSettings _businessSettings
        {
            get; set;
        }


        [Inject]
        private NavigationManager _navigationManager
        {
            get; set;
        }

        #endregion
    }
    #endregion
}

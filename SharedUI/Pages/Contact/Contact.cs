/*
 * Renders a contact form page inside MainContent and sends what the user typed after a captcha
 * check. The four inputs are bound to a ContactViewModel created in OnInitialized, and each one
 * writes its text back when its change event fires. The GoogleReCaptcha instance is captured as
 * the tree renders. The submit button runs SubmitContact, which validates the captcha first and
 * then passes the view model to the injected ContactModel. Every outcome, including exceptions, is
 * reported through the cascaded DialogService, and labels and the logo come from injected services
 * on each render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Services;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.ViewModels;
using SharedUI.Extensions;
using SharedUI.Models;
using SharedUI.Shared.Controls;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Pages.Contact
{
    /// <summary>
    /// Routable component at /Contact whose markup is built by hand in BuildRenderTree. The numeric
    /// sequence arguments there must stay constant for each call site, because the renderer
    /// compares them between renders to find what changed.
    /// </summary>
    [Route("/Contact")]
    public class Contact : ComponentBase
    {
        /// <summary>
        /// Not injected: an ancestor that cascades a DialogService supplies it, and SubmitContact
        /// uses it for every result message.
        /// </summary>
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        [Inject]
        private ILocalizationService _localizationService { get; set; }

        [Inject]
        private IBusinessSettings BusinessSettings { get; set; }

        /// <summary>
        /// SubmitContact treats a true result from SendMessage as sent and false as not sent.
        /// </summary>
        [Inject]
        private ContactModel ContactModel { get; set; }

        /// <summary>
        /// Set by the reference capture in BuildRenderTree, so it stays null until the first render
        /// has run. SubmitContact can only be triggered from the rendered button, and by then it is
        /// assigned.
        /// </summary>
        private GoogleReCaptcha GoogleReCaptcha { get; set; }

        /// <summary>
        /// Holds the form values. Every input reads it while rendering, so it must exist before the
        /// first render, which is why OnInitialized creates it.
        /// </summary>
        private ContactViewModel ContactViewModel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The whole form is passed to MainContent as its ChildContent fragment, so it appears
            // wherever that component places its child content.
            builder.OpenComponent<MainContent>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(2, "div");
                content.AddAttribute(3, "class", "mc-col-12");
                content.OpenElement(4, "section");
                content.AddAttribute(5, "class", "mc-card secondary-font");
                content.OpenElement(6, "div");
                content.AddAttribute(7, "class", "mc-row");

                content.OpenElement(8, "div");
                content.AddAttribute(9, "class", "mc-col-12");
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "image-business-logo");
                content.OpenElement(12, "a");
                content.AddAttribute(13, "href", "/");
                content.OpenComponent<LazyLoadImage>(14);
                // The logo address is a fixed host prefix joined to BusinessSettings.BusinessLogo
                // by plain string concatenation. No separator or encoding is added between them.
                content.AddComponentParameter(15, "Src", "https://s3.amazonaws.com/" + BusinessSettings.BusinessLogo);
                content.AddComponentParameter(16, "OnError", false);
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
                content.AddMarkupContent(17, " ");
                content.OpenElement(18, "label");
                content.AddAttribute(19, "class", "contact-us-title");
                content.AddContent(20, _localizationService.GetString("ContactUs"));
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(21, " ");

                content.OpenElement(22, "div");
                content.AddAttribute(23, "class", "mc-col-12 mc-col-md-6 mc-col-lg-4");
                content.OpenElement(24, "label");
                content.AddAttribute(25, "class", "mc-input-title");
                content.AddContent(26, _localizationService.GetString("FirstName"));
                content.CloseElement();
                content.AddMarkupContent(27, " ");
                content.OpenElement(28, "input");
                content.AddAttribute(29, "type", "text");
                content.AddAttribute(30, "class", "form-control mc-input");
                content.AddAttribute(31, "placeholder", _localizationService.GetString("FirstName"));
                // Two-way binding: value shows the current model text, and the onchange binder
                // writes new text into ContactViewModel.Name when the input's change event fires
                // rather than on each keystroke. SetUpdatesAttributeName tells the renderer that
                // this event updates value, so the DOM and the model stay in step. The Email,
                // Subject and Message fields repeat the same pattern.
                content.AddAttribute(32, "value", BindConverter.FormatValue(ContactViewModel.Name));
                content.AddAttribute(33, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Name = value, ContactViewModel.Name));
                content.SetUpdatesAttributeName("value");
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(34, " ");

                content.OpenElement(35, "div");
                content.AddAttribute(36, "class", "mc-col-12 mc-col-md-6 mc-col-lg-4");
                content.OpenElement(37, "label");
                content.AddAttribute(38, "class", "mc-input-title");
                content.AddContent(39, _localizationService.GetString("Email"));
                content.CloseElement();
                content.AddMarkupContent(40, " ");
                content.OpenElement(41, "input");
                // Uses the browser's email input type, but the bound value is still stored as a
                // plain string on the view model.
                content.AddAttribute(42, "type", "email");
                content.AddAttribute(43, "class", "form-control mc-input");
                content.AddAttribute(44, "placeholder", _localizationService.GetString("EmailPlaceholder"));
                content.AddAttribute(45, "value", BindConverter.FormatValue(ContactViewModel.Email));
                content.AddAttribute(46, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Email = value, ContactViewModel.Email));
                content.SetUpdatesAttributeName("value");
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(47, " ");

                content.OpenElement(48, "div");
                content.AddAttribute(49, "class", "mc-col-12 mc-col-lg-4");
                content.OpenElement(50, "label");
                content.AddAttribute(51, "class", "mc-input-title");
                content.AddContent(52, _localizationService.GetString("Subject"));
                content.CloseElement();
                content.AddMarkupContent(53, " ");
                content.OpenElement(54, "input");
                content.AddAttribute(55, "type", "text");
                content.AddAttribute(56, "class", "form-control mc-input");
                content.AddAttribute(57, "placeholder", _localizationService.GetString("SubjectPlaceholder"));
                content.AddAttribute(58, "value", BindConverter.FormatValue(ContactViewModel.Subject));
                content.AddAttribute(59, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Subject = value, ContactViewModel.Subject));
                content.SetUpdatesAttributeName("value");
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(60, " ");

                content.OpenElement(61, "div");
                content.AddAttribute(62, "class", "mc-col-12");
                content.OpenElement(63, "label");
                content.AddAttribute(64, "class", "mc-input-title");
                content.AddContent(65, _localizationService.GetString("Message"));
                content.CloseElement();
                content.AddMarkupContent(66, " ");
                content.OpenElement(67, "textarea");
                content.AddAttribute(68, "type", "text");
                content.AddAttribute(69, "class", "form-control mc-input");
                // The browser stops typing in the message box at 1000 characters; this attribute
                // is the only place the length is limited here.
                content.AddAttribute(70, "maxlength", "1000");
                content.AddAttribute(71, "placeholder", _localizationService.GetString("MessagePlaceholder"));
                content.AddAttribute(72, "value", BindConverter.FormatValue(ContactViewModel.Message));
                content.AddAttribute(73, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Message = value, ContactViewModel.Message));
                content.SetUpdatesAttributeName("value");
                content.CloseElement();
                content.CloseElement();

                content.AddMarkupContent(74, " ");

                content.OpenElement(75, "div");
                content.AddAttribute(76, "class", "mc-col-12");
                content.OpenComponent<GoogleReCaptcha>(77);
                // Stores the rendered captcha instance so SubmitContact can call Validate on it.
                // The capture runs again on re-render, so the property keeps pointing at the live
                // instance.
                content.AddComponentReferenceCapture(78, captcha => GoogleReCaptcha = (GoogleReCaptcha)captcha);
                content.CloseComponent();
                content.CloseElement();

                content.AddMarkupContent(79, " ");

                content.OpenElement(80, "div");
                content.AddAttribute(81, "class", "mc-col-12");
                content.OpenElement(82, "button");
                content.AddAttribute(83, "class", "btn btn-primary primary-font");
                // SubmitContact takes no arguments, so the factory wraps it as the click callback
                // and discards the MouseEventArgs.
                content.AddAttribute(84, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitContact));
                content.AddContent(85, _localizationService.GetString("SubmitContact"));
                content.CloseElement();
                content.CloseElement();

                content.CloseElement();
                content.CloseElement();
                content.CloseElement();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // A new, empty view model is created each time the component initializes, so the form
            // starts blank whenever the page is created.
            ContactViewModel = new ContactViewModel();
        }

        /// <summary>
        /// The steps run strictly in order: the message is sent only when Validate returns true.
        /// Each outcome opens one confirmation dialog with a localized title and message, a null
        /// submit action and an Accept-labelled button. Example: the captcha passes and SendMessage
        /// returns false, so the user sees Error with YourMessageHasNotBeenSent.
        /// </summary>
        private async void SubmitContact()
        {
            try
            {
                // A failed captcha skips ContactModel entirely and shows the CaptchaRequired
                // message.
                if (await GoogleReCaptcha.Validate())
                {
                    if (await ContactModel.SendMessage(ContactViewModel))
                    {
                        DialogService.ShowConfirmation(_localizationService.GetString("Sent"), _localizationService.GetString("YourMessageHasBeenSent"), SubmitAction: null, SubmitButtonText: _localizationService.GetString("Accept"), CancelButtonText: string.Empty);
                    }
                    else
                    {
                        DialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("YourMessageHasNotBeenSent"), SubmitAction: null, SubmitButtonText: _localizationService.GetString("Accept"), CancelButtonText: string.Empty);
                    }
                }
                else
                {
                    DialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("CaptchaRequired"), SubmitAction: null, SubmitButtonText: _localizationService.GetString("Accept"), CancelButtonText: string.Empty);
                }
            }
            catch (Exception)
            {
                // An exception thrown by Validate or SendMessage ends up here and is shown exactly
                // like a false send result, so the user sees the same not-sent message in both
                // cases.
                DialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("YourMessageHasNotBeenSent"), SubmitAction: null, SubmitButtonText: _localizationService.GetString("Accept"), CancelButtonText: string.Empty);
            }
        }
    }
}

/*
 * Renders a contact form with name, email, subject and message fields bound to a ContactViewModel,
 * an optional Google reCAPTCHA widget and a submit button. Each input writes back to the view
 * model on change. Submitting runs only in interactive mode and checks the captcha when one was
 * rendered. It publishes ContactSubmit with the view model, or ContactError on a failed captcha,
 * then clears the fields. What happens to the data afterwards is up to the subscribers of those
 * messages.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Contact
{
    public class ContactComponent : ContactComponentBase, IDisposable
    {
        /// <summary>
        /// Injected instance used to publish the submit and error messages.
        /// </summary>
        [Inject] private IMessagingCenter _messagingCenter { get; set; }
        /// <summary>
        /// Set by the reference capture when the widget renders. It stays null when
        /// ReCaptchaPublicKey is empty, and SubmitContact treats null as having no captcha.
        /// </summary>
        private GoogleReCaptcha GoogleReCaptcha { get; set; }
        /// <summary>
        /// Created in OnInitialized, which runs before the first render reads its fields.
        /// </summary>
        private ContactViewModel ContactViewModel { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "section");
            builder.AddAttribute(1, "class", "mc-card " + AllCssClasses);
            // Clicks inside the card go to OnClick and do not bubble further.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.AddEventStopPropagationAttribute(3, "onclick", true);
            builder.AddAttribute(4, "tabindex", "0");
            builder.AddAttribute(5, "data-title", DraggableComponentTitle);
            builder.AddAttribute(6, "data-id", Component.Id);
            builder.AddMultipleAttributes(7, Attributes);

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "mc-row");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "mc-col-12 mc-col-md-6 mc-col-lg-4 mc-col-gap");
            builder.OpenElement(12, "label");
            builder.AddAttribute(13, "class", "mc-input-title");
            builder.AddContent(14, FirstNameTitle);
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n            ");
            builder.OpenElement(16, "input");
            builder.AddAttribute(17, "type", "text");
            builder.AddAttribute(18, "class", "form-control mc-input");
            builder.AddAttribute(19, "placeholder", FirstNamePlaceholder);
            // The value is formatted from the view model on each render. The onchange binder
            // assigns the new string back. SetUpdatesAttributeName tells the renderer that this
            // handler updates value, so the DOM value stays in sync. The same pattern repeats for
            // each field below.
            builder.AddAttribute(20, "value", BindConverter.FormatValue(ContactViewModel.Name));
            builder.AddAttribute(21, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Name = value, ContactViewModel.Name));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(22, "\r\n\r\n        ");

            builder.OpenElement(23, "div");
            builder.AddAttribute(24, "class", "mc-col-12 mc-col-md-6 mc-col-lg-4 mc-col-gap");
            builder.OpenElement(25, "label");
            builder.AddAttribute(26, "class", "mc-input-title");
            builder.AddContent(27, EmailTitle);
            builder.CloseElement();
            builder.AddMarkupContent(28, "\r\n            ");
            builder.OpenElement(29, "input");
            builder.AddAttribute(30, "type", "email");
            builder.AddAttribute(31, "class", "form-control mc-input");
            builder.AddAttribute(32, "placeholder", EmailPlaceholder);
            builder.AddAttribute(33, "value", BindConverter.FormatValue(ContactViewModel.Email));
            builder.AddAttribute(34, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Email = value, ContactViewModel.Email));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(35, "\r\n\r\n        ");

            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "mc-col-12 mc-col-lg-4 mc-col-gap");
            builder.OpenElement(38, "label");
            builder.AddAttribute(39, "class", "mc-input-title");
            builder.AddContent(40, SubjectTitle);
            builder.CloseElement();
            builder.AddMarkupContent(41, "\r\n            ");
            builder.OpenElement(42, "input");
            builder.AddAttribute(43, "type", "text");
            builder.AddAttribute(44, "class", "form-control mc-input");
            builder.AddAttribute(45, "placeholder", SubjectPlaceholder);
            builder.AddAttribute(46, "value", BindConverter.FormatValue(ContactViewModel.Subject));
            builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Subject = value, ContactViewModel.Subject));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n\r\n        ");

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "mc-col-12 mc-col-gap");
            builder.OpenElement(51, "label");
            builder.AddAttribute(52, "class", "mc-input-title");
            builder.AddContent(53, MessageTitle);
            builder.CloseElement();
            builder.AddMarkupContent(54, "\r\n            ");
            builder.OpenElement(55, "textarea");
            builder.AddAttribute(56, "type", "text");
            builder.AddAttribute(57, "class", "form-control mc-input");
            // The browser limits the message to 1000 characters.
            builder.AddAttribute(58, "maxlength", "1000");
            builder.AddAttribute(59, "placeholder", MessagePlaceholder);
            builder.AddAttribute(60, "value", BindConverter.FormatValue(ContactViewModel.Message));
            builder.AddAttribute(61, "onchange", EventCallback.Factory.CreateBinder(this, value => ContactViewModel.Message = value, ContactViewModel.Message));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(62, "\r\n\r\n        ");

            builder.OpenElement(63, "div");
            builder.AddAttribute(64, "class", "mc-col-12 mc-col-gap");
            // The widget and its reference capture exist only when a public key is configured.
            if (!string.IsNullOrEmpty(ReCaptchaPublicKey))
            {
                builder.OpenComponent<GoogleReCaptcha>(65);
                builder.AddComponentParameter(66, "ReCaptchaPublicKey", ReCaptchaPublicKey);
                // The capture runs once the child component is created, so GoogleReCaptcha is null
                // before the first render.
                builder.AddComponentReferenceCapture(67, reference => GoogleReCaptcha = (GoogleReCaptcha)reference);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(68, "\r\n\r\n        ");

            builder.OpenElement(69, "div");
            builder.AddAttribute(70, "class", "mc-col-12 mc-col-gap");
            builder.OpenElement(71, "button");
            builder.AddAttribute(72, "class", "btn btn-primary primary-font align-items-center");
            // SubmitContact is async void, so the click's automatic re-render happens as soon as
            // it first awaits. Later changes rely on its own StateHasChanged and Refresh calls.
            builder.AddAttribute(73, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitContact));
            builder.AddContent(74, ButtonContactTitle);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Each component instance gets a fresh, empty view model. ClearText later resets its
            // strings rather than replacing it.
            ContactViewModel = new();
        }

        /// <summary>
        /// The steps run in order: interactivity gate, captcha check, reset, publish, clear. An
        /// early return leaves the entered text intact.
        /// </summary>
        private async void SubmitContact()
        {
            // Outside interactive mode the click does nothing.
            if (!Configuration.IsInteractive)
                return;

            if (!Validate())
            {
                if (GoogleReCaptcha != null)
                    await GoogleReCaptcha.ResetCaptcha();
                return;
            }

            // The captcha is checked only when the widget was rendered. A failed check resets it
            // and publishes ContactError with a null payload, keeping the entered text.
            if (GoogleReCaptcha != null && !await GoogleReCaptcha.Validate())
            {
                await GoogleReCaptcha.ResetCaptcha();
                _messagingCenter.Send<object, object>(this, "ContactError", null);
                return;
            }

            // The captcha is reset after a successful check as well, before publishing. ClearText
            // runs only after Send returns.
            if (GoogleReCaptcha != null)
                await GoogleReCaptcha.ResetCaptcha();
            _messagingCenter.Send<object, ContactViewModel>(this, "ContactSubmit", ContactViewModel);
            ClearText();
            Refresh();
        }

        private bool Validate()
        {
            return true;
        }

        public void ClearText()
        {
            // Guards calls made before OnInitialized has created the view model. StateHasChanged
            // re-renders the emptied inputs.
            if (ContactViewModel != null)
            {
                ContactViewModel.Subject = string.Empty;
                ContactViewModel.Message = string.Empty;
                ContactViewModel.Email = string.Empty;
                ContactViewModel.Name = string.Empty;
                StateHasChanged();
            }
        }

        void IDisposable.Dispose()
        {
            MessagingCenter.Unsubscribe<ContactComponent>(this);
        }

    }
}

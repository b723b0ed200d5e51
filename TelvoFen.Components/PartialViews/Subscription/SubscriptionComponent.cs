/*
 * Renders the newsletter sign-up form and handles its submission. On submit, control passes
 * through an interactivity check, then data-annotation validation, then the captcha. Only after
 * all three pass does it publish a copy of the entered name and email on the messaging center and
 * clear the form. A failed captcha publishes an error message instead. The captcha control is
 * reached through a component reference captured while rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.Subscription;
using TelvoFen.Components.Shared.Controls;
using TelvoFen.Components.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;

namespace TelvoFen.Components.PartialViews.Subscription
{
    [SuppressMessage("Minor Code Smell", "S3515:\"Original\" should be a parameterless constructor", Justification = "<Pending>")]
    public class SubscriptionComponent : SubscriptionComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture in the render tree once the captcha component is
        /// rendered.
        /// </summary>
        private GoogleReCaptcha GoogleReCaptcha { get; set; }
        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

#pragma warning disable S3400 // Methods should not return constants
        /// <summary>
        /// Each exit after the interactivity check awaits ResetCaptcha when a captcha is rendered, so
        /// every later submit works against a fresh captcha state.
        /// </summary>
        private async Task Validation()
        {
            // Outside interactive rendering there is no live captcha or form state to act on, so a
            // submit does nothing.
            if (!Configuration.IsInteractive)
            {
                return;
            }

            if (!EditContext.Validate())
            {
                if (GoogleReCaptcha != null)
                    await GoogleReCaptcha.ResetCaptcha();
                return;
            }

            bool isHuman = GoogleReCaptcha == null || await GoogleReCaptcha.Validate();

            if (!isHuman)
            {
                await GoogleReCaptcha.ResetCaptcha();
                // The payload is null; listeners only react to the message name.
                _messagingCenter.Send<object, object>(this, "ErrorCaptchaSubscription", null);
                return;
            }

            if (GoogleReCaptcha != null)
                await GoogleReCaptcha.ResetCaptcha();
            // Sends a new object with copied values, because ClearText empties Model's fields
            // right after this; sending Model itself would hand listeners blank strings.
            _messagingCenter.Send<object, UserSubscriptionModel>(this, "Subscription", new UserSubscriptionModel() { Email = Model.Email, UserFullName = Model.UserFullName, });
            ClearText();
            StateHasChanged();
        }
#pragma warning restore S3400 // Methods should not return constants

        /// <summary>
        /// Renders nothing unless the site is online and the form is enabled.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Configuration.IsOnline && ShowSubscriptionForm)
            {
                __builder.OpenElement(0, "section");
                __builder.AddAttribute(1, "data-id", Component.Id);
                __builder.AddAttribute(2, "class", "mc-card " + AllCssClasses);
                // Added after data-id and class, so an entry of the same name in Attributes takes
                // precedence over them.
                __builder.AddMultipleAttributes(3, Attributes);
                __builder.OpenComponent<EditForm>(4);
                __builder.AddComponentParameter(5, "EditContext", EditContext);
                // OnSubmit is used instead of OnValidSubmit so Validation always runs and can
                // reset the captcha even when the fields are invalid.
                __builder.AddComponentParameter(6, "OnSubmit", EventCallback.Factory.Create<EditContext>(this, Validation));
                __builder.AddAttribute(7, "ChildContent", (RenderFragment<EditContext>)((context) => (__builder2) =>
        {
            // Validates nested objects in Model as well as its top-level properties.
            __builder2.OpenComponent<global::Microsoft.AspNetCore.Components.Forms.ObjectGraphDataAnnotationsValidator>(8);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(9, "\r\n\r\n            ");
            __builder2.OpenElement(10, "div");
            __builder2.AddAttribute(11, "class", "mc-row");
            __builder2.OpenElement(12, "div");
            __builder2.AddAttribute(13, "class", "mc-col-12 text-center");
            __builder2.OpenElement(14, "label");
            __builder2.AddAttribute(15, "class", "mc-label-title " + HorizontalAlignCssClass);
            __builder2.AddContent(16, SubscribeTitle);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(17, "\r\n                ");
            __builder2.OpenElement(18, "div");
            __builder2.AddAttribute(19, "class", "mc-col-12 mc-col-sm-6");
            __builder2.OpenElement(20, "label");
            __builder2.AddAttribute(21, "class", "mc-input-title");
            __builder2.AddContent(22, EmailTitle);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(23, "\r\n                    ");
            __builder2.OpenComponent<ValidationMessage<string>>(24);
            // The expression identifies the field by Model and property name, so only messages for
            // Email show here.
            __builder2.AddComponentParameter(25, "For", (Expression<Func<string>>)(() => Model.Email));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(26, "\r\n                    ");
            __builder2.OpenElement(27, "input");
            __builder2.AddAttribute(28, "type", "email");
            __builder2.AddAttribute(29, "class", "form-control mc-input");
            __builder2.AddAttribute(30, "aria-label", EmailTitle);
            __builder2.AddAttribute(31, "placeholder", EmailPlaceholder);
            __builder2.AddAttribute(32, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.Email));
            // The binder writes the input's value back to Model.Email on the change event, not on
            // each keystroke.
            __builder2.AddAttribute(33, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.Email = __value, Model.Email));
            // Tells the diff that the browser itself changes this element's value, so the rendered
            // value is reconciled with what the user typed.
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(34, "\r\n                ");
            __builder2.OpenElement(35, "div");
            __builder2.AddAttribute(36, "class", "mc-col-12 mc-col-sm-6");
            __builder2.OpenElement(37, "label");
            __builder2.AddAttribute(38, "class", "mc-input-title");
            __builder2.AddContent(39, FirstNameTitle);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(40, "\r\n                    ");
            __builder2.OpenComponent<ValidationMessage<string>>(41);
            __builder2.AddComponentParameter(42, "For", (Expression<Func<string>>)(() => Model.UserFullName));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(43, "\r\n                    ");
            __builder2.OpenElement(44, "input");
            __builder2.AddAttribute(45, "class", "form-control mc-input");
            __builder2.AddAttribute(46, "aria-label", FirstNameTitle);
            __builder2.AddAttribute(47, "placeholder", FirstNamePlaceholder);
            __builder2.AddAttribute(48, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(Model.UserFullName));
            __builder2.AddAttribute(49, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => Model.UserFullName = __value, Model.UserFullName));
            __builder2.SetUpdatesAttributeName("value");
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(50, "\r\n\r\n                ");
            __builder2.OpenElement(51, "div");
            __builder2.AddAttribute(52, "class", "mc-col-12");
            // With no public key, no captcha is rendered and the reference stays unassigned.
            if (!string.IsNullOrEmpty(ReCaptchaPublicKey))
            {
                __builder2.OpenComponent<GoogleReCaptcha>(53);
                __builder2.AddComponentParameter(54, "ReCaptchaPublicKey", ReCaptchaPublicKey);
                __builder2.AddComponentReferenceCapture(55, __value => GoogleReCaptcha = (global::TelvoFen.Components.Shared.Controls.GoogleReCaptcha)__value);
                __builder2.CloseComponent();
            }
            __builder2.CloseElement();
            __builder2.AddMarkupContent(56, "\r\n\r\n                ");
            __builder2.OpenElement(57, "div");
            __builder2.AddAttribute(58, "class", "mc-col-12 align-content-center");
            __builder2.OpenElement(59, "button");
            __builder2.AddAttribute(60, "class", "mc-btn " + ButtonStyle);
            // A submit button inside the EditForm triggers OnSubmit and so Validation.
            __builder2.AddAttribute(61, "type", "submit");
            __builder2.AddContent(62, SubscribeButtonTitle);
            __builder2.CloseElement();
            __builder2.CloseElement();
            __builder2.CloseElement();
        }));
                __builder.CloseComponent();
                __builder.CloseElement();
            }
        }

        /// <summary>
        /// Outgoing channel for the "Subscription" and "ErrorCaptchaSubscription" messages.
        /// </summary>
        [Inject] private IMessagingCenter _messagingCenter { get; set; }
    }
}

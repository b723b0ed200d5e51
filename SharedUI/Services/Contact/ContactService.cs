/*
 * Drives the contact form's side effects. StartService stores the dialog service, sets a reCAPTCHA
 * public key property on the component when the configuration is online, and subscribes to two
 * messaging-center messages. A ContactSubmit message sends the view model through ContactModel and
 * shows a localized success or failure dialog, and a ContactError message shows a captcha-required
 * dialog. StartService must run before either message arrives, because both handlers use the
 * dialog service it sets.
 */
using SharedUI.Extensions;
using SharedUI.Models;
using SharedUI.Shared.Controls.Dialog;
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.Services;
using TelvoFen.Components.Utils;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Contact;

namespace SharedUI.Services.Contact
{
    public class ContactService : BaseService, IContactService
    {
        /// <summary>
        /// Name of the component property that receives the public key fetched through the
        /// reCAPTCHA interop.
        /// </summary>
        const string ReCaptchaPublicKeyPropertyName = "ReCaptchaPublicKey";
        DialogService _dialogService;
        ContactModel _contactModel;
        ILocalizationService _localizationService;
        IMessagingCenter _messagingCenter;
        IGoogleReCaptchaJSInterop _jsGoogleReCaptcha;

        public ContactService(ContactModel contactModel,
            IMessagingCenter messagingCenter,
            ILocalizationService localizationService,
            IGoogleReCaptchaJSInterop jsGoogleReCaptcha)
        {
            _localizationService = localizationService;
            _contactModel = contactModel;
            _messagingCenter = messagingCenter;
            _jsGoogleReCaptcha = jsGoogleReCaptcha;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; when the configuration is online, the
        /// subscriptions below are made only after the key lookup completes.
        /// </summary>
        public async void StartService(PropertyComponentModel component, IComponentConfiguration Configuration, object dialogService)
        {
            // The parameter is typed object, so an argument that is not a DialogService throws
            // InvalidCastException here.
            _dialogService = (DialogService)dialogService;
            if (Configuration.IsOnline)
            {
                SetProperty<string>(ReCaptchaPublicKeyPropertyName, await _jsGoogleReCaptcha.GetReCaptchaPublicKey(), component);
                component.Refresh("Properties");
            }
            // Both subscriptions pass this service as the subscriber, so messages are delivered to
            // its handlers.
            _messagingCenter.Subscribe<ContactViewModel>(this,  "ContactSubmit",  Contact, true);
            _messagingCenter.Subscribe<object>(this,  "ContactError",  ErrorCaptchaSubscription, true);
        }

        /// <summary>
        /// A false result from SendMessage and an exception both lead to the same not-sent dialog,
        /// so no exception escapes this async void handler.
        /// </summary>
        async void Contact(object arg1, ContactViewModel contactViewModel)
        {
            try
            {
                if (await _contactModel.SendMessage(contactViewModel).ConfigureAwait(true))
                    _dialogService.ShowConfirmation(_localizationService.GetString("Sent"), _localizationService.GetString("YourMessageHasBeenSent"), confirmText: _localizationService.GetString("Accept"), cancelText: string.Empty, cancelOnOverlayClick: true);
                else
                    _dialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("YourMessageHasNotBeenSent"), confirmText: _localizationService.GetString("Accept"), cancelText: string.Empty, cancelOnOverlayClick: true);
            }
            catch (Exception)
            {
                _dialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("YourMessageHasNotBeenSent"), confirmText: _localizationService.GetString("Accept"), cancelText: string.Empty, cancelOnOverlayClick: true);
            }
        }

        /// <summary>
        /// Both arguments are ignored; any ContactError message produces the captcha-required
        /// dialog.
        /// </summary>
        void ErrorCaptchaSubscription(object arg1, object arg2)
        {
            _dialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("CaptchaRequired"), confirmText: _localizationService.GetString("Accept"), cancelText: string.Empty, cancelOnOverlayClick: true);
        }
    }
}

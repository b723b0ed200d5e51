/*
 * Drives a subscription form. StartService stores the dialog service. When online, it also stores
 * on the component whether the model reports the mail subscription as available, plus the
 * reCAPTCHA public key, then refreshes. It subscribes to the "Subscription" and
 * "ErrorCaptchaSubscription" messages: the first opens a result dialog for the subscribe call, the
 * second a captcha-required error. StartService must run before either message arrives, because
 * both handlers use the stored dialog service.
 */
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Services.Subscription;
using TelvoFen.Shared.Utils;
using TelvoFen.Shared.Extensions;
using System;
using System.Threading.Tasks;
using TelvoFen.Components.Models.Subscription;
using TelvoFen.Shared.Services.Localization;
using TelvoFen.Components.Services;
using TelvoFen.Components.ViewModels;
using TelvoFen.Components.Models.Component;
using SharedUI.Extensions;
using SharedUI.Shared.Controls.Dialog;
using TelvoFen.Components.Utils;
using TelvoFen.Components;
using TelvoFen.Components.ElementProperties;

namespace SharedUI.Services.Subscription;
public class SubscriptionService : BaseService, ISubscriptionService
{
    private readonly ILocalizationService _localizationService;
    private readonly TelvoFen.Shared.Services.ISubscriptionFormModel _model;
    private readonly IMessagingCenter _messagingCenter;
    private readonly TelvoFen.Shared.Services.IGoogleReCaptchaJSInterop _jsGoogleReCaptcha;
    /// <summary>
    /// Comes from the untyped StartService argument. Anything that is not a DialogService makes the
    /// cast throw.
    /// </summary>
    private Shared.Controls.Dialog.DialogService _dialogService;
    private const string SubscriptionPropertyName = "ShowSubscriptionForm";
    private const string ReCaptchaPublicKeyPropertyName = "ReCaptchaPublicKey";

    public SubscriptionService(
        TelvoFen.Shared.Services.ISubscriptionFormModel model,
        IMessagingCenter messagingCenter,
        ILocalizationService localizationService,    
        TelvoFen.Shared.Services.IGoogleReCaptchaJSInterop jsGoogleReCaptcha)
    {
        _localizationService = localizationService;  
        _model = model;
        _messagingCenter = messagingCenter;
        _jsGoogleReCaptcha = jsGoogleReCaptcha;
    }


    public void StartService(PropertyComponentModel component, IComponentConfiguration Configuration, object dialogService)
    {
        _dialogService = (DialogService)dialogService;
        // When offline, the form flag and key are never set, but the message subscriptions below
        // are still registered.
        if (Configuration.IsOnline)
        {
            _model.SetMailSubscription().RunAsync(async success =>
            {
                SetProperty(SubscriptionPropertyName, success, component);
                // The key is fetched after the flag is stored, and Refresh runs only once both are
                // written.
                string recaptchaPublicKey = await _jsGoogleReCaptcha.GetReCaptchaPublicKey();
                SetProperty(ReCaptchaPublicKeyPropertyName, recaptchaPublicKey, component);
                component.Refresh("Properties");
            });

        }
        _messagingCenter.Subscribe<UserSubscriptionModel>(this, "Subscription", Subscription);
        _messagingCenter.Subscribe<object>(this, "ErrorCaptchaSubscription", ErrorCaptchaSubscription);
    }

    private void ErrorCaptchaSubscription(object arg1, object arg2)
    {
        _dialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("CaptchaRequired"), acceptMessage: _localizationService.GetString("Accept"));
    }

    /// <summary>
    /// Ignores the sender and passes only the email and full name on.
    /// </summary>
    private async void Subscription(object arg1, UserSubscriptionModel model)
    {
       await SubscribeUser(model.Email, model.UserFullName);
    }

    private async Task SubscribeUser( string email, string userName)
    {
        // A false result shows a generic error dialog. A true result shows a thank-you dialog with
        // an empty title.
        if (! await _model.Subscribe(email, userName))
            _dialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("GenericErrorMessage"), acceptMessage: _localizationService.GetString("Accept"));
        else
            _dialogService.ShowConfirmation(string.Empty, _localizationService.GetString("ThanksYouForSubscribing"), acceptMessage: _localizationService.GetString("Accept"));
    }
}

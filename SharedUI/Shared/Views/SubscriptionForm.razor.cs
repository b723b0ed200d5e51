/*
 * Renders the newsletter sign-up partial only while the network monitor reports online and the
 * model's subscription setup has reported success. The online flag starts from the monitor's
 * current state and then follows its status-change event. Both updates are pushed onto the
 * renderer through InvokeAsync, and the handler is removed on dispose. SubscribeUser sends the
 * email and name through the model and reports the outcome in a confirmation dialog from the
 * cascaded dialog service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Forms;
using TelvoFen.Components;
using TelvoFen.Components.PartialViews.Subscription;
using TelvoFen.Components.Services;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using SharedUI.Extensions;
using SharedUI.Models;
using SharedUI.Shared.Builders;
using SharedUI.Shared.Controls.Dialog;

namespace SharedUI.Shared.Views
{
    public partial class SubscriptionForm : BuilderComponentsBase, IDisposable
    {
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        public bool IsOnline { get; set; }
        /// <summary>
        /// Set only by the setup callback below, so the form stays hidden until setup reports
        /// success, even while online.
        /// </summary>
        public bool ShowSubscriptionForm { get; set; }

        [Inject]
        private ILocalizationService _localizationService { get; set; }
        [Inject]
        private IGoogleReCaptchaJSInterop JsGoogleReCaptcha { get; set; }
        [Inject]
        private SubscriptionFormModel Model { get; set; }
        [Inject]
        private IMonitorStatusNetwork MonitorStatusNetwork { get; set; }

        private EditContext EditContext { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            IsOnline = MonitorStatusNetwork.Online;
            // The callback can finish outside the renderer's context, so InvokeAsync is needed
            // before changing state and calling StateHasChanged.
            if (IsOnline)
                Model.SetMailSubscription().RunAsync(success => InvokeAsync(() => { ShowSubscriptionForm = success; StateHasChanged(); }));

            EditContext = new EditContext(Model);
            // Subscribed last and removed in Dispose; the monitor holds this handler for as long
            // as the component lives.
            MonitorStatusNetwork.OnNetworkStatusChanged += OnNetworkStatusChanged;
        }

        private void OnNetworkStatusChanged(object sender, MonitorNetworkEnums.StatusTypes status)
        {
            InvokeAsync(() =>
            {
                // Any status other than Online counts as offline and hides the form on the next
                // render.
                IsOnline = status == MonitorNetworkEnums.StatusTypes.Online;
                StateHasChanged();
            });
        }

        private async Task<bool> SubscribeUser(string email, string userName)
        {
            bool result = false;
            // The awaited InvokeAsync makes result hold Subscribe's outcome before it is returned:
            // false after the error dialog, true after the thanks dialog.
            await InvokeAsync(async () =>
            {
                result = await Model.Subscribe(email, userName);
                if (!result)
                {
                    DialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("GenericErrorMessage"), null, null,
                        _localizationService.GetString("Accept"));
                    result = false;
                    return;
                }

                DialogService.ShowConfirmation(string.Empty, _localizationService.GetString("ThanksYouForSubscribing"), null, null,
                    _localizationService.GetString("Accept"));
            });

            return result;
        }

        void IDisposable.Dispose()
        {
            // Without this, the monitor would keep calling StateHasChanged on a component that has
            // already been disposed.
            MonitorStatusNetwork.OnNetworkStatusChanged -= OnNetworkStatusChanged;
        }
    }
}

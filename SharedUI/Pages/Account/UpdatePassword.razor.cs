/*
 * Blazor page, reachable only by authorized users, that lets them change their password.
 * OnInitialized creates the model and binds an EditContext to it. SubmitForm validates that
 * context, sends the model to the account feed, and shows a confirmation dialog for success, a
 * rejected current password, or any other failure.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Business;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Account;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Models.Orders;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using SharedUI.Analytics.Services;
using SharedUI.Extensions;
using SharedUI.Shared.Controls.Dialog;
using System.Net;
using System.Text;

namespace SharedUI.Pages.Account
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Microsoft.AspNetCore.Components.Route("/MyAccount/UpdatePassword")]
    public partial class UpdatePassword : ComponentBase
    {

        [Inject] 
        private TelvoFen.Shared.Feed.IAccountFeed _accountFeed { get; set; }

        [Inject] 
        private TelvoFen.Shared.Services.IInfoUser _infoUser { get; set; }
        [Inject]
        private IAnalyticsService _analyticsService { get; set; }
        [Inject] 
        private TelvoFen.Shared.Feed.IBusinessFeed _businessFeed { get; set; }
        [Inject]
        private TelvoFen.Shared.ViewModels.IBusinessSettings _businessSettings { get; set; }
        [Inject]
        private Microsoft.AspNetCore.Components.NavigationManager _navigationManager { get; set; }
        [Inject] 
        private ILocalizationService _localizationService { get; set; }

        /// <summary>
        /// Supplied by an ancestor component, not by dependency injection; every outcome dialog in
        /// SubmitForm goes through it.
        /// </summary>
        [CascadingParameter]
        public DialogService DialogService { get; set; }

        public EditContext EditContext { get; set; }
        public UpdatePasswordModel Model { get; set; }
        public List<CountryCallingCodeModel> CallingCodes { get; set; }

        public CountryCallingCodeModel PhoneCode { get; set; }
        public CountryCallingCodeModel ContactPhoneCode { get; set; }

        public List<BusinessGenderModel> Genders { get; set; }

        /// <summary>
        /// True only while the update request is awaited in SubmitForm.
        /// </summary>
        public bool Processing { get; set; }
        
        protected override void OnInitialized()
        {
            base.OnInitialized();
            Model = new UpdatePasswordModel();
            // The context wraps the same Model instance that SubmitForm sends, so validation
            // checks exactly what is submitted.
            EditContext = new EditContext(Model);
        }

        private async Task SubmitForm()
        {
            // Returns before Processing is set, so invalid input never reaches the feed.
            if (!EditContext.Validate())
            {
                return;
            }

            Processing = true;
            var result = await _accountFeed.UpdatePassword(Model);
            // A null result compares as not true, so it takes the failure branch.
            if (result?.Success == true)
            {
                DialogService.ShowConfirmation("Actualizada", "La contraseña ha sido actualizada correctamente",
                        null, null, _localizationService.GetString("Ok"), string.Empty);
            }
            else
            {
                // Data carries the error code; this value means the current password was rejected.
                if (result?.Data == "PASSWORDNOTMATCH")
                {
                    // Clears the rejected password so the user must type it again.
                    Model.CurrentPassword = string.Empty;
                    DialogService.ShowConfirmation(_localizationService.GetString("Error"), _localizationService.GetString("IncorrectPassword"), 
                        primaryText: "Ok");
                }
                else
                {
                    // Any other Data is inserted into the localized message; null Data becomes an
                    // empty string.
                    DialogService.ShowConfirmation(_localizationService.GetString("Error"), string.Format(_localizationService.GetString("UpdatePasswordError"), result?.Data ?? string.Empty),
                        primaryText: "Ok");
                }
                // Re-renders through the component's dispatcher so the cleared field and error
                // state show.
                await InvokeAsync(() => StateHasChanged());
            }
            Processing = false;
        }
    }
}

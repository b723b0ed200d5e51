/*
 * Blazor page component that collects a gender and date of birth and sends them to the account
 * feed. On initialization it builds the model and its EditContext, loads genders from the business
 * feed and preselects the first one. Submitting sets Processing, validates the EditContext and
 * calls UpdateInformation only when the form is valid. A successful update refreshes the cached
 * user info, shows a toast and invokes the SuccessFullyUpdate callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TelvoFen.Components.Services;
using TelvoFen.Shared.DTO.Business;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using SharedUI.Models.Account;

namespace SharedUI.Pages.Account
{
    [Route("/UpdateInformation")]
    public partial class UpdateInformationPage : ComponentBase
    {
        [Inject] public IBusinessFeed _businessFeed { get; set; }
        [Inject] public IMcToast _toast { get; set; }
        [Inject] public IInfoUser _infoUser { get; set; }
        [Inject] public IAccountFeed _accountFeed { get; set; }
        [Inject] public ILocalizationService _localizationService { get; set; }

        [Parameter] public EventCallback SuccessFullyUpdate { get; set; }

        public List<BusinessGenderModel> Genders { get; set; }
        public EditContext UpdateInformationContext { get; set; } = null!;
        public UpdateInformationModel Model { get; set; }
        public bool Processing { get; set; }
        protected override async Task OnInitializedAsync()
        {
            Model = new UpdateInformationModel();
            UpdateInformationContext = new EditContext(Model);
            Genders = await _businessFeed.GetGenders();
            // If GetGenders returns null or an empty list, GenderCode stays null.
            Model.GenderCode = Genders?.FirstOrDefault()?.GenderCode;
            await base.OnInitializedAsync();
        }

        private async Task UpdateInformation()
        {
            // The date is sent as yyyy-MM-dd, so 5 March 1990 becomes "1990-03-05"; the same
            // format is stored in CustomFields below.
            var updateResult = await _accountFeed.UpdateAccountInformation(Model.GenderCode, Model.DateOfBirth.Value.ToString("yyyy-MM-dd"));
            // On failure, only the error toast is shown; the cached user info and the callback are
            // left untouched.
            if (!updateResult)
            {
                await _toast.Show(_localizationService.GetString("GenericErrorMessage"), icon: "error");
                return;
            }

            // The cached user info changes only after the feed reports success.
            _infoUser.NotHasPendinInformation = true;

            _infoUser.CustomFields!.GenderCode = Model.GenderCode;
            _infoUser.CustomFields.DateOfBirth = Model.DateOfBirth.Value.ToString("yyyy-MM-dd");

            await _toast.Show(_localizationService.GetString("DataUpdatedSuccessfully"), icon: "success");

            await SuccessFullyUpdate.InvokeAsync();
        }

        public async Task UpdateInformationSubmit()
        {
            // Processing is set before validation so the button stays disabled during the await;
            // both the invalid and completed paths reset it.
            ToggleDisableButton(true);

            if (!UpdateInformationContext.Validate())
            {
                ToggleDisableButton(false);
                return;
            }

            await UpdateInformation();

            ToggleDisableButton(false);
        }

        public void ToggleDisableButton(bool processing)
        {
            Processing = processing;
            // StateHasChanged re-renders immediately, so the Processing change shows before the
            // handler finishes.
            StateHasChanged();
        }
    }
}

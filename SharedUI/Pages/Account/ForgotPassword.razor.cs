using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Models.Controls;
using TelvoFen.Components.Services;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace SharedUI.Pages.Account
{
    [Route("/ForgotPassword")]
    public partial class ForgotPassword
    {
        [Inject] private ILocalizationService _localizationService { get; set; }
        [Inject] private IBusinessSettings _businessSettings { get; set; }
        [Inject] private NavigationManager _navigationManager { get; set; }
        [Inject] private IForgotPasswordViewModel _forgotPasswordViewModel { get; set; }

        /// <summary>
        /// Property to determine if the verification code was sent successfully.
        /// </summary>
        public bool VerificationCodeSentSuccesfully { get; set; } = false;

        /// <summary>
        /// Property to determine if there was an error while sending the verification code.
        /// </summary>
        public bool ShowVerificationCodeError { get; set; } = false;

        /// <summary>
        /// Property to determine if the password was changed successfully.
        /// </summary>
        public bool PasswordChangedSuccesfully { get; set; } = false;

        /// <summary>
        /// Property to determine if there was an error while changing the password.
        /// </summary>
        public bool ShowPasswordChangeError { get; set; } = false;

        /// <summary>
        /// Property to mange all messages
        /// </summary>
        public string ValidationMessages { get; set; }

        /// <summary>
        /// Method to send the recovery code to the user's email.
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task SendRecoveryCode()
        {
            var validationContext = new System.ComponentModel.DataAnnotations.ValidationContext(_forgotPasswordViewModel);
            var validationResults = new List<System.ComponentModel.DataAnnotations.ValidationResult>();

            ValidationMessages = string.Empty;

            System.ComponentModel.DataAnnotations.Validator.TryValidateObject(_forgotPasswordViewModel, validationContext, validationResults, true);
            var invalidMembers = string.Join(",", validationResults.Select(x => x.MemberNames.FirstOrDefault()));
            if (invalidMembers.Contains("UserEmail"))
            {
                ValidationMessages = validationResults.Where(x => x.MemberNames.FirstOrDefault() == "UserEmail").FirstOrDefault()?.ErrorMessage;
            }
            else
            {
                VerificationCodeSentSuccesfully = await _forgotPasswordViewModel.SendRecoveryCode();
                ShowVerificationCodeError = !VerificationCodeSentSuccesfully;
            }
                   
        }

        /// <summary>
        /// Method to change the user's password.
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task ChangePassword()
        {
            var validationContext = new System.ComponentModel.DataAnnotations.ValidationContext(_forgotPasswordViewModel);
            var validationResults = new List<System.ComponentModel.DataAnnotations.ValidationResult>();

            ValidationMessages = string.Empty;

            if (!System.ComponentModel.DataAnnotations.Validator.TryValidateObject(_forgotPasswordViewModel, validationContext, validationResults, true))
            {
                ValidationMessages = string.Join(",", validationResults.Select(x => x.ErrorMessage)); ;
            }
            else
            {
                PasswordChangedSuccesfully = await _forgotPasswordViewModel.RecoverPassword();
                ShowPasswordChangeError = !PasswordChangedSuccesfully;
            }
        }

        /// <summary>
        /// Method to navigate to the login page.
        /// </summary>
        public void GoToLogin()
        {
            _navigationManager.NavigateTo("/Login");
        }
    }
}

/*
 * Drives a two-step password reset by email. SendRecoveryCode asks the server for a code, and
 * RecoverPassword submits the code with the new password. Before each post, SetDefaultHeader
 * rewrites the business headers on the injected HttpClient. BusinessId and Language come from the
 * injected settings, so the HTTP methods need the two-argument constructor. The parameterless one,
 * used by the DTO conversion, leaves the client and settings null.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TelvoFen.Shared.ViewModels
{
    public class ForgotPasswordViewModel : IForgotPasswordViewModel
    {
        private HttpClient _httpClient;
        private IBusinessSettings _businessSettings;

        [Required]
        [EmailAddress]
        public string UserEmail { get; set; }

        [Required]
        [MaxLength(8)]
        public string VerificationCode { get; set; }

        [Required]
        [MinLength(6)]
        public string NewPassword { get; set; }

        public string BusinessId => _businessSettings?.BusinessId;

        public string Language => _businessSettings?.Language;

        public ForgotPasswordViewModel()
        {

        }

        public ForgotPasswordViewModel(
            HttpClient httpClient,
            IBusinessSettings businessSettings)
        {
            _httpClient = httpClient;
            _businessSettings = businessSettings;
        }

        public async Task<bool> SendRecoveryCode()
        {
            SetDefaultHeader();

            // The request body is this object's public properties, including BusinessId and
            // Language, not a RecoverPasswordDTO.
            var response = await _httpClient.PostAsJsonAsync($"api/Account/sendrecoverycode", this);
            string output = response.Content.ReadAsStringAsync().Result;

            // The HTTP status is not examined; only an exact, case-sensitive body of Success
            // counts. A JSON-quoted "\"Success\"" or "success" gives false.
            return output == "Success";
        }

        public async Task<bool> RecoverPassword()
        {
            SetDefaultHeader();

            var response = await _httpClient.PostAsJsonAsync($"api/Account/recoverpassword", this);
            string output = response.Content.ReadAsStringAsync().Result;

            return output == "Success";
        }

        public static implicit operator ForgotPasswordViewModel(RecoverPasswordDTO user)
        {
            return new ForgotPasswordViewModel()
            {
                UserEmail = user.UserEmail,
                NewPassword = user.NewPassword,
                VerificationCode = user.VerificationCode,
            };
        }

        /// <summary>
        /// BusinessId and Language come from the injected settings, so an instance built through
        /// the conversion above maps them as null.
        /// </summary>
        public static implicit operator RecoverPasswordDTO(ForgotPasswordViewModel forgotPasswordViewModel)
        {
            return new RecoverPasswordDTO()
            {
                UserEmail = forgotPasswordViewModel.UserEmail,
                NewPassword = forgotPasswordViewModel.NewPassword,
                Language = forgotPasswordViewModel.Language,
                BusinessId = forgotPasswordViewModel.BusinessId,
                VerificationCode = forgotPasswordViewModel.VerificationCode,
            };
        }

        /// <summary>
        /// Each header is removed before being added because Add appends another value instead of
        /// replacing one. UserId is removed but not re-added, so a UserId header set elsewhere is
        /// dropped for every later request through this shared client.
        /// </summary>
        private void SetDefaultHeader()
        {
            _httpClient.DefaultRequestHeaders.Remove("BusinessId");
            _httpClient.DefaultRequestHeaders.Remove("UserId");
            _httpClient.DefaultRequestHeaders.Remove("Language");
            _httpClient.DefaultRequestHeaders.Remove("PublicKey");

            _httpClient.DefaultRequestHeaders.Add("BusinessId", _businessSettings.BusinessId);
            _httpClient.DefaultRequestHeaders.Add("Language", _businessSettings.Language);
            _httpClient.DefaultRequestHeaders.Add("PublicKey", _businessSettings.PublicKey);
        }
    }
}

/*
 * Sets a new password for a user identified by UserId and a verification code.
 * RecoverPasswordByUserId first rewrites the headers on the injected HttpClient, then posts this
 * object to api/Account/RecoverPasswordByUserId. It returns true only when the body is exactly
 * Success; the HTTP status is not examined. The only constructor requires the client and the
 * business settings, from which BusinessId and Language are read.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TelvoFen.Shared.ViewModels
{
    public class RecoveryPasswordViewModel : IRecoveryPasswordViewModel
    {
        private IInfoUser _infoUser;
        private HttpClient _httpClient;
        private IBusinessSettings _businessSettings;

        [Required]
        [MinLength(6)]
        public string NewPassword { get; set; }

        public string VerificationCode { get; set; }

        public string UserId { get; set; }

        public string BusinessId => _businessSettings?.BusinessId;

        public string Language => _businessSettings?.Language;


        public RecoveryPasswordViewModel(
            HttpClient httpClient,
            IBusinessSettings businessSettings)
        {
            _httpClient = httpClient;
            _businessSettings = businessSettings;
        }

        public async Task<bool> RecoverPasswordByUserId()
        {
            SetDefaultHeader();

            // The body is this object's public properties, including BusinessId, not the DTO
            // produced by the conversion below.
            var response = await _httpClient.PostAsJsonAsync($"api/Account/RecoverPasswordByUserId", this);
            string output = response.Content.ReadAsStringAsync().Result;

            return output == "Success";
        }

        /// <summary>
        /// BusinessId is not copied into the DTO; it travels only in the BusinessId header.
        /// </summary>
        public static implicit operator RecoverPasswordByUserIdDTO(RecoveryPasswordViewModel forgotPasswordViewModel)
        {
            return new RecoverPasswordByUserIdDTO()
            {
                UserId = forgotPasswordViewModel.UserId,
                NewPassword = forgotPasswordViewModel.NewPassword,
                Language = forgotPasswordViewModel.Language,
                VerificationCode = forgotPasswordViewModel.VerificationCode
            };
        }

        /// <summary>
        /// Remove before Add replaces rather than appends values. UserId is removed and not
        /// re-added, so later requests on this shared client carry no UserId header.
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

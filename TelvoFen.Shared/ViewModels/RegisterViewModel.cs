/*
 * Backs the account registration form: DataAnnotations attributes validate the user's input, and
 * RegisterUser sends it to the server. RegisterUser refreshes the HttpClient's default headers and
 * copies language and local order id from the injected services. It then posts the model converted
 * to CreateAccountDTO, and on an authenticated reply stores the token and account in local
 * storage. The implicit operators map between this model and the DTOs used on the wire.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;

namespace TelvoFen.Shared.ViewModels
{
    public class RegisterViewModel : IRegisterViewModel
    {
        private HttpClient _httpClient;
        private IBusinessSettings _businessSettings;
        private IInfoUser _infoUser;
        private readonly ILocalStorageService _localStorageService;

        [Required(ErrorMessage = "Campo requerido")]
        public string FirstName { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string LastName { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole string, so together with MinLength this
        /// means at least 8 digits and nothing else: "3001234567" passes, "300-1234" fails.
        /// </summary>
        [Required(ErrorMessage = "Campo requerido")]
        [MinLength(8, ErrorMessage = "Teléfono inválido")]
        [RegularExpression(@"\d+", ErrorMessage = "Teléfono con formato inválido")]
        public string PhoneNumber { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string PrefixPhoneCode { get; set; }

        [RegularExpression(@".+\@.+\..+", ErrorMessage = "Correo inválido")]
        [Required(ErrorMessage = "Campo requerido")]
        public string EmailAddress { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string Password { get; set; }

        /// <summary>
        /// Validated on the form, but the CreateAccountDTO conversion below does not copy it.
        /// </summary>
        [Required(ErrorMessage = "Campo requerido")]
        public string Identification { get; set; }
        public bool RegisterWasSuccesful { get; set; } 
        public string BusinessId => _businessSettings?.BusinessId;
        public string Language { get; set; }
        public string LocalOrderId { get; set; }
        public Dictionary<string, string> CustomFields { get; set; }

        /// <summary>
        /// Create new Instance of RegisterViewModel. _Only to use for serializer_
        /// </summary>
        public RegisterViewModel() {}
        public RegisterViewModel(HttpClient httpClient, IBusinessSettings businessSettings, IInfoUser infoUser, ILocalStorageService localStorageService)
        {
            _httpClient = httpClient;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _localStorageService = localStorageService;
        }

        /// <summary>
        /// Needs the four-argument constructor; an instance from the parameterless one has null
        /// dependencies and throws here. The HTTP status code is not checked. A body that
        /// deserializes to null gives (false, false); otherwise the result is the account's
        /// IsAuthenticated and Exists flags.
        /// </summary>
        public async Task<(bool Success, bool Exists)> RegisterUser()
        {
            SetDefaultHeader();
            Language = _businessSettings.Language;
            LocalOrderId = _infoUser.OrderId;
            // The cast makes the request body a CreateAccountDTO, so only its properties are
            // serialized and BusinessId is filled from the business settings.
            var request = await _httpClient
                .PostAsJsonAsync("api/Account/registeruser", (CreateAccountDTO)this);
            var user = request.Content.ReadFromJsonAsync<UserAccountDTO>().Result;
            if (user == null)
                return (false, false);
            if (user.IsAuthenticated)
            {
                // Only authenticated replies are persisted: the raw token under
                // "login-access-token" and the whole account object under "_claim".
                _localStorageService.SetItem("login-access-token", user.AuthToken);
                _localStorageService.SetItem("_claim", user);
            }
            
            return (user.IsAuthenticated, user.Exists);
        }

        /// <summary>
        /// Maps the server's UserName to FirstName and ClearTextPassword to Password.
        /// Identification and the dependencies are left unset, so the result cannot call
        /// RegisterUser.
        /// </summary>
        public static implicit operator RegisterViewModel(UserAccountDTO user)
        {
            return new RegisterViewModel
            {
                Language = user.Language,
                LocalOrderId = user.LocalOrderId,
                FirstName = user.UserName,
                CustomFields = user.CustomFields,
                LastName = user.LastName,
                PhoneNumber = user.PhoneNumber,
                EmailAddress = user.Email,
                Password = user.ClearTextPassword,
                PrefixPhoneCode = user.PrefixPhoneCode
            };
        }

        public static implicit operator CreateAccountDTO(RegisterViewModel registerViewModel)
        {
            return new CreateAccountDTO
            {
                Language = registerViewModel.Language,
                LocalOrderId = registerViewModel.LocalOrderId,
                UserName = registerViewModel.FirstName,
                LastName = registerViewModel.LastName,
                PhoneNumber = registerViewModel.PhoneNumber,
                BusinessId = registerViewModel.BusinessId,
                CustomFields = registerViewModel.CustomFields,
                Email = registerViewModel.EmailAddress,
                Password = registerViewModel.Password,
                PrefixPhoneCode = registerViewModel.PrefixPhoneCode
            };
        }

        private void SetDefaultHeader()
        {
            // Add appends to existing values, so each header is removed first to keep one value
            // per name across repeated registrations. These defaults apply to every later request
            // on this HttpClient.
            _httpClient.DefaultRequestHeaders.Remove("BusinessId");
            _httpClient.DefaultRequestHeaders.Remove("UserId");
            _httpClient.DefaultRequestHeaders.Remove("Language");
            _httpClient.DefaultRequestHeaders.Remove("PublicKey");

            _httpClient.DefaultRequestHeaders.Add("BusinessId", _businessSettings.BusinessId);
            _httpClient.DefaultRequestHeaders.Add("UserId", _infoUser.Id);
            _httpClient.DefaultRequestHeaders.Add("Language", _businessSettings.Language);
            _httpClient.DefaultRequestHeaders.Add("PublicKey", _businessSettings.PublicKey);
        }

    }

}

/*
 * Logs a user in. LoginUser sets the request headers and fills Language and LocalOrderId from the
 * business settings and the current user. It then posts the model, converted to UserAccountDTO, to
 * api/Account/loginuser. On an authenticated reply it stores the token and the returned user in
 * local storage and sets LoginWasSuccesful. The implicit operators map UserName to Email and
 * Password to ClearTextPassword in both directions.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TelvoFen.Shared.ViewModels
{
    public class LoginViewModel : ILoginViewModel
    {
        private readonly ILocalStorageService _localStorageService;
        private HttpClient _httpClient;
        private IBusinessSettings _businessSettings;

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool LoginWasSuccesful { get; set; }

        public string BusinessId => _businessSettings?.BusinessId;

        public string Language { get; set; }

        public string LocalOrderId { get; set; }

        public IInfoUser _infoUser { get; }

        public LoginViewModel()
        {

        }

        public LoginViewModel(HttpClient httpClient,
            IBusinessSettings businessSettings,
            IInfoUser infoUser,
            ILocalStorageService localStorageService)
        {
            _httpClient = httpClient;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _localStorageService = localStorageService;
        }

        public async Task<bool> LoginUser()
        {
            SetDefaultHeader();

            // These must be set before the cast below, which reads them into the request DTO.
            Language = _businessSettings.Language;
            LocalOrderId = _infoUser.OrderId;

            // The cast runs the implicit operator, so BussinesId, Email and ClearTextPassword are
            // what is sent.
            var response = await _httpClient.PostAsJsonAsync("api/Account/loginuser", (UserAccountDTO)this);
            // A body that is not valid JSON makes this throw instead of returning false.
            var user = await response.Content.ReadFromJsonAsync<UserAccountDTO>();

            // On either failure return, LoginWasSuccesful keeps its previous value and nothing is
            // stored.
            if (user == null)
            {
                return false;
            }

            if (!user.IsAuthenticated)
            {
                return false;
            }

            _localStorageService.SetItem("login-access-token", user.AuthToken, true, false);

            _localStorageService.SetItem("_claim", user, true, false);

            LoginWasSuccesful = user.IsAuthenticated;

            return LoginWasSuccesful;
        }

        /// <summary>
        /// No HttpClient or services are set, so an instance made this way cannot run LoginUser,
        /// and its BusinessId reads null.
        /// </summary>
        public static implicit operator LoginViewModel(UserAccountDTO user)
        {
            return new LoginViewModel()
            {
                Language = user.Language,
                LocalOrderId = user.LocalOrderId,
                UserName = user.Email,
                Password = user.ClearTextPassword
            };
        }


        public static implicit operator UserAccountDTO(LoginViewModel loginViewModel)
        {
            return new UserAccountDTO()
            {
                Language = loginViewModel.Language,
                LocalOrderId = loginViewModel.LocalOrderId,
                BussinesId = loginViewModel.BusinessId,
                Email = loginViewModel.UserName,
                ClearTextPassword = loginViewModel.Password
            };
        }

        private void SetDefaultHeader()
        {
            _httpClient.DefaultRequestHeaders.Remove("BusinessId");
            _httpClient.DefaultRequestHeaders.Remove("UserId");
            _httpClient.DefaultRequestHeaders.Remove("Language");
            _httpClient.DefaultRequestHeaders.Remove("PublicKey");
            _httpClient.DefaultRequestHeaders.Add("BusinessId", _businessSettings.BusinessId);
            // Unlike the password view models, this also sends the current user's Id as UserId.
            _httpClient.DefaultRequestHeaders.Add("UserId", _infoUser.Id);
            _httpClient.DefaultRequestHeaders.Add("Language", _businessSettings.Language);
            _httpClient.DefaultRequestHeaders.Add("PublicKey", _businessSettings.PublicKey);
        }
    }
}

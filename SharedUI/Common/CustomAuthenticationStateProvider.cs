/*
 * Builds the Blazor authentication state from the current user, looked up online first and from a
 * stored copy otherwise. GetAuthenticationStateAsync calls GetUser, and when a user with an email
 * comes back it turns the user's fields into a claims identity of type serverAuth. Otherwise it
 * returns an anonymous principal. GetUser asks the server first, then tries a re-login with a
 * stored access token, and finally reads the stored "_claim" entry, accepting it only when it is
 * authenticated and was saved on this device. Users that GetUser accepts are passed to LoadUser,
 * which fills the user-info and business-settings services.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.DependencyInjection;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;

namespace SharedUI.Common
{
    public class CustomAuthenticationStateProvider : AuthenticationStateProvider
    {
        private readonly HttpClient _httpClient;
        private readonly IServiceProvider _serviceProvider;
        private readonly IMonitorStatusNetwork _monitorStatusNetwork;
        private readonly ILocalStorageService _localStorageService;
        private readonly IDeviceInfo _deviceInfo;

        public CustomAuthenticationStateProvider(
            HttpClient httpClient,
            IServiceProvider serviceProvider,
            IMonitorStatusNetwork monitorStatusNetwork,
            ILocalStorageService localStorageService,
            IDeviceInfo deviceInfo)
        {
            _serviceProvider = serviceProvider;
            _httpClient = httpClient;
            _monitorStatusNetwork = monitorStatusNetwork;
            _localStorageService = localStorageService;
            _deviceInfo = deviceInfo;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            // Intentamos obtener el usuario actual
            var user = await GetUser();

            // A user without an email is treated as signed out, whatever its other fields hold.
            if (user != null && user.Email != null)
            {
                // Si el usuario está autenticado, establecer NameIdentifier, Name y Email en Claims
                var claimName = new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name", user.UserName + " " + user.LastName);
                var claimGivenName = new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/givenname", user.UserName);
                var claimSurname = new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/surname", user.LastName);
                var claimEmail = new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/emailaddress", user.Email);
                var claimNameID = new Claim("http://schemas.xmlsoap.org/ws/2005/05/identity/claims/nameidentifier", user.Id);
                var claimLocked = new Claim("LockedEnableClaim", user.LockoutEnabled.ToString());
                var claimConfirmedEmail = new Claim("ConfirmedEmailClaim", user.EmailConfirmed.ToString());
                var claimToken = new Claim("Token", user.Token.ToString());
                // A null ScheduledDeletion serializes to the text null, not to an empty string.
                var claimScheduledDeletion = new Claim("ScheduledDeletionJson", JsonSerializer.Serialize(user.ScheduledDeletion) ?? string.Empty);
                var claimPrefixPhoneCode = new Claim("PrefixPhoneCode", user.PrefixPhoneCode ?? string.Empty);
                var claimPhoneNumber = new Claim("PhoneNumber", user.PhoneNumber ?? string.Empty);
                // Roles are joined into one comma-separated claim, and a null list gives an empty
                // value.
                var claimRoles = new Claim("Roles", string.Join(",", user.RolesList ?? new List<string>()));
                var claimPasswordPredefined = new Claim("IsPasswordPredefined", user.IsPasswordPredefined.GetValueOrDefault().ToString());

                // Passing an authentication type makes this identity count as authenticated,
                // unlike the parameterless identity built for the anonymous case below.
                var identity = new ClaimsIdentity(new[] { claimName, claimEmail, claimNameID, claimGivenName, claimSurname, claimLocked, claimConfirmedEmail, claimToken, claimScheduledDeletion, claimPrefixPhoneCode, claimPhoneNumber, claimRoles, claimPasswordPredefined }, "serverAuth");

                return new AuthenticationState(new ClaimsPrincipal(identity));
            }

            // Devolver estado no autenticado inicial
            var emptyUser = new ClaimsPrincipal(new ClaimsIdentity());
            return new AuthenticationState(emptyUser);
        }

        private async Task<UserAccountDTO?> GetUser()
        {
            UserAccountDTO user = null;

            try
            {
                // When offline, the server and token steps are skipped and only the stored copy
                // below is used.
                if (_monitorStatusNetwork.Online)
                {
                    user = await _httpClient.GetFromJsonAsync<UserAccountDTO>("api/Account/getcurrentuser");

                    // The stored copy is read before the server answer is examined, so it can act
                    // as the fallback in the same pass.
                    var userLocal = await _localStorageService.GetItemAsync<UserAccountDTO>("_claim", true);

                    // A server-confirmed user is stamped with this device's id and stored. That
                    // stamp is what lets the device check below accept this copy later when
                    // offline.
                    if (user?.IsAuthenticated ?? false)
                    {
                        user.DeviceId = _deviceInfo.DeviceId;
                        await _localStorageService.SetItem("_claim", user, true);
                        LoadUser(user);
                        return user;
                    }

                    // If the server reports no session but the stored copy is authenticated, a
                    // login with the stored access token is tried. Its result is loaded and
                    // returned even when it is null.
                    if (userLocal?.IsAuthenticated == true)
                    {
                        user = await LoginByAccessToken(userLocal.Id, userLocal.BussinesId);
                        LoadUser(user);
                        return user;
                    }

                    // With no stored copy, both session entries are removed. A stored copy that is
                    // present but not authenticated is kept, and the check below rejects it.
                    if (userLocal == null) ClearUserSession();
                }
            }
            catch (Exception ex)
            {
                // Any failure in the online step, such as a network error, falls through to the
                // stored copy.
                Console.WriteLine("GUH Error " + ex.Message);
            }

            try
            {
                user = await _localStorageService.GetItemAsync<UserAccountDTO>("_claim", true);
                // Null here makes the caller build an anonymous state.
                if (user?.IsAuthenticated != true || user.DeviceId != _deviceInfo.DeviceId)
                { 
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("GUS Error " + ex.Message);
            }
            // If reading the stored copy threw, user still holds whatever the online step
            // assigned, possibly null, and that value is loaded and returned.
            LoadUser(user);
            return user;
        }

        private void LoadUser(UserAccountDTO user)
        {
            IInfoUser _infoUser = _serviceProvider.GetRequiredService<IInfoUser>();
            IBusinessSettings _business = _serviceProvider.GetRequiredService<IBusinessSettings>();

            // Nothing is loaded for a null user or one without a business id, and a business id
            // that is already set is never overwritten.
            if (user == null || string.IsNullOrEmpty(user.BussinesId)) return;
            if (string.IsNullOrEmpty(_business.BusinessId)) _business.BusinessId = user.BussinesId;

            _infoUser.LoadUser(user);
        }

        private async Task<UserAccountDTO?> LoginByAccessToken(string userId, string businessId)
        {
            var accessToken = await _localStorageService.GetItemAsync<string>("login-access-token", true);
            // A missing or blank stored token clears the session instead of calling the server.
            if (string.IsNullOrEmpty(accessToken?.Trim()))
            {
                ClearUserSession();
                return null;
            }

            var loginByAccessTokenData = new 
            {
                BusinessId = businessId,
                LoginSecurityMethod = "PWA-ACCESSTOKEN",
                UserName = userId,
                Password = accessToken
            };

            var result = await _httpClient.PostAsJsonAsync("api/Account/LoginByAccessToken", loginByAccessTokenData);

            return await result.Content.ReadFromJsonAsync<UserAccountDTO?>();
        }


        private void ClearUserSession()
        {
            // Both removals are started without being awaited, so the method returns before
            // storage is updated.
            _localStorageService.RemoveItemAsync("_claim", true);
            _localStorageService.RemoveItemAsync("login-access-token", true);
        }
    }
}

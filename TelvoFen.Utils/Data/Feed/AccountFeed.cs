/*
 * Wraps the current user's account calls to the server. Most methods build a DataModel request,
 * pass it with false to _dataSync.Get, and unwrap Result. The user id comes from the shared
 * IInfoUser, and most routes also embed BusinessId from IBusinessSettings. Some methods write back
 * into IInfoUser: IsEmailConfirmed sets ConfirmedEmail, which HasPendingInformation later reads,
 * and IsLockoutEnabled sets LockedEnable before falling through to IsUserPhoneBlocked. Only those
 * two lockout checks pick their source from network status; the other ISync requests use
 * SourceType.Api.
 */
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Account;
using TelvoFen.Shared.DTO.Account;
using Microsoft.AspNetCore.Components;
using TelvoFen.Shared.DTO.User;
using TelvoFen.Shared.Models.Relationship;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.ViewModels;
using System;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.Feed;

public class AccountFeed : IAccountFeed
{
    IMonitorStatusNetwork _monitorStatusNetwork;
    NavigationManager _navigationManager;
    IInfoUser _infoUser;
    ICartFeed _cartFeed;
    IUserCustomFieldFeed _userCustomFieldFeed;
    IBusinessSettings _businessSettings;
    ISync _dataSync;

    public AccountFeed(ISync dataSync, ICartFeed cartFeed, NavigationManager navigationManager, IInfoUser infoUser, IMonitorStatusNetwork monitorStatusNetwork, IUserCustomFieldFeed userCustomFieldFeed, IBusinessSettings businessSettings)
    {
        _navigationManager = navigationManager;
        _cartFeed = cartFeed;
        _monitorStatusNetwork = monitorStatusNetwork;
        _dataSync = dataSync;
        _infoUser = infoUser;
        _userCustomFieldFeed = userCustomFieldFeed;
        _businessSettings = businessSettings;
    }

    /// <summary>
    /// Stores the fetched flag in _infoUser.ConfirmedEmail before returning it, so
    /// HasPendingInformation sees the server's value only after this has run.
    /// </summary>
    public async Task<bool> IsEmailConfirmed()
    {
        _infoUser.ConfirmedEmail = (await _dataSync.Get<bool>(new DataModel<bool>()
        {
            Uri = $"api/Account/EmailConfirmed/{_infoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = SourceType.Api
        }, false)).Result;
        return _infoUser.ConfirmedEmail;
    }

    /// <summary>
    /// Online, the request uses ApiLocalStorage; offline, it reads only the local-storage entry
    /// "PhoneBlocked". The value is returned directly and, unlike in IsLockoutEnabled, is not saved
    /// into _infoUser.
    /// </summary>
    public async Task<bool> IsUserPhoneBlocked()
    {
        return (await _dataSync.Get<bool>(new DataModel<bool>()
        {
            Uri = $"api/Account/UserPhoneBlocked/{_infoUser.Id}/{_businessSettings.BusinessId}",
            RequestType = RequestTypes.Get,
            SourceType = _monitorStatusNetwork.Online ? SourceType.ApiLocalStorage : SourceType.LocalStorage,
            LocalStorageName = "PhoneBlocked",
            ProtectLocalStorage = true
        }, false)).Result;
    }

    /// <summary>
    /// Returns false both when the server reports failure and when Result is null, so callers
    /// cannot tell a rejected token from a missing response.
    /// </summary>
    public async Task<bool> ValidateEmailConfirmation(string userId, string token)
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/Account/ValidateEmailConfirmation/{_businessSettings.BusinessId}/{userId}/{token}",
            RequestType = RequestTypes.Post,
            SourceType = SourceType.Api
        }, false)).Result?.Success ?? false;
    }

    /// <summary>
    /// invalidateToken is formatted into the route by bool.ToString; for example, true becomes
    /// "True", giving a route ending in /{tokenType}/True.
    /// </summary>
    public async Task<bool> ValidateToken(string userId, string token, string tokenType, bool invalidateToken)
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/Account/ValidateToken/{_businessSettings.BusinessId}/{userId}/{token}/{tokenType}/{invalidateToken}",
            RequestType = RequestTypes.Post,
            SourceType = SourceType.Api
        }, false)).Result?.Success ?? false;
    }

    /// <summary>
    /// Sends the two values as custom fields keyed "Gender" and "DateOfBirth" and returns whatever
    /// bool UserCustomFields yields; no ISync request is built here.
    /// </summary>
    public async Task<bool> UpdateAccountInformation(string genderCode, string dateOfBirth)
    {
        return (await _userCustomFieldFeed.UserCustomFields(new Dictionary<string, string> { { "Gender", genderCode }, { "DateOfBirth", dateOfBirth } }));
    }

    /// <summary>
    /// The preference goes in the POST body with BusinessId and UserId filled from the shared
    /// settings and user, so callers pass only the name and value.
    /// </summary>
    public async Task<bool> UpdateUserPreference(string name, string value)
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/UserPreference/Upsert",
            RequestType = RequestTypes.Post,
            PostContentParameters = new UpsertUserPreference()
            {
                BusinessId = _businessSettings.BusinessId,
                PreferenceName = name,
                PreferenceValue = value,
                UserId = _infoUser.Id
            },
            SourceType = SourceType.Api
        }, false)).Result?.Success ?? false;
    }

    public async Task<bool> UpdateAccount(UpdateMyAccountModel account)
    {
        // The profile-image field update is started without await, so the account POST below runs
        // without waiting for it, and its outcome never affects the returned bool. A null
        // ImageProfile is sent as an empty string.
        _userCustomFieldFeed.UserCustomFields(new Dictionary<string, string> { { "Imágen de usuario", account.ImageProfile ?? string.Empty } }).RunAsync();

        // Only the first name, last name, phone and prefix from the model go to the server, and
        // ValidateSecurityToken is set on this request.
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/Account/UpdateAccountInformation",
            RequestType = RequestTypes.Post,
            ValidateSecurityToken = true,
            PostContentParameters = new MyAccountDTO()
            {
                UserId = _infoUser.Id,
                LastName = account.LastName,
                Name = account.FirstName,
                Phone = account.PhoneNumber,
                PrefixPhoneCode = account.PrefixPhoneCode
            },
            SourceType = SourceType.Api
        }, false)).Result?.Success ?? false;
    }

    /// <summary>
    /// Records the account lockout flag on _infoUser. When that flag is false, the answer falls
    /// back to the phone-block check, so true means either the account or its phone is blocked.
    /// </summary>
    public async Task<bool> IsLockoutEnabled()
    {
        _infoUser.LockedEnable = (await _dataSync.Get<bool>(new DataModel<bool>()
        {
            Uri = $"api/Account/LockoutEnabled/{_infoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = _monitorStatusNetwork.Online ? SourceType.ApiLocalStorage : SourceType.LocalStorage,
            LocalStorageName = "BlockedAccount",
            ProtectLocalStorage = true
        }, false)).Result;

        if (_infoUser.LockedEnable)
            return true;

        return await IsUserPhoneBlocked();
    }

    /// <summary>
    /// Returns the whole HttpResult rather than a bool, so the caller can read more than success.
    /// Note that model.CurrentPassword maps to OldPassword.
    /// </summary>
    public async Task<HttpResult> UpdatePassword(UpdatePasswordModel model)
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/Account/UpdatePassword",
            RequestType = RequestTypes.Post,
            SourceType = SourceType.Api,
            ProtectLocalStorage = true,
            PostContentParameters = new UpdatePasswordDTO() { NewPassword = model.NewPassword, OldPassword = model.CurrentPassword, UserId = _infoUser.Id }
        }, false)).Result;
    }

    /// <summary>
    /// The cart's local storage is cleared before the logout request, so it is already gone even if
    /// the request then fails.
    /// </summary>
    public async Task LogoutUser(string redirectTo = null)
    {
        // Any exception is swallowed, so callers get no signal of failure, and the redirect is
        // skipped when an exception occurs before it.
        try
        {
            _cartFeed.ClearLocalStorage();
            await _dataSync.Get<string>(new DataModel<string>()
            {
                Uri = $"/api/account/logoutuser",
                SourceType = SourceType.Api
            }, false);

            // NavigateTo with forceLoad and replace both true reloads the page from the server and
            // replaces the current history entry. A null or empty redirectTo leaves navigation
            // unchanged.
            if (!string.IsNullOrEmpty(redirectTo))
                _navigationManager.NavigateTo(redirectTo, true, true);
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Once the email is seen as confirmed, NotHasPendinInformation is set and every later call
    /// returns false without checking again. Example: while ConfirmedEmail is false the call
    /// returns true and leaves the flag unset; after IsEmailConfirmed sets ConfirmedEmail to true,
    /// the next call sets the flag and returns false.
    /// </summary>
    public bool HasPendingInformation()
    {
        if (_infoUser.NotHasPendinInformation)
            return false;

        if (!_infoUser.ConfirmedEmail)
            return true;

        _infoUser.NotHasPendinInformation = true;

        return false;
    }

    public async Task<UserRelationshipModel?> GetSaleExecutive()
    {
        return (await _dataSync.Get<UserRelationshipModel>(new DataModel<UserRelationshipModel>()
        {
            Uri = $"/api/User/Relationships/{_businessSettings.BusinessId}/{_infoUser.Id}",
            SourceType = SourceType.Api
        }, false)).Result;
    }

    /// <summary>
    /// Deletion and its cancellation both POST to routes that carry the user id and then the
    /// business id, and both return the raw HttpResult.
    /// </summary>
    public async Task<HttpResult> ScheduleDeletion()
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"/api/Account/Deletion/{_infoUser.Id}/{_businessSettings.BusinessId}",
            SourceType = SourceType.Api,
            RequestType = RequestTypes.Post
        }, false)).Result;
    }

    public async Task<HttpResult> CancelScheduleDeletion()
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"/api/Account/Deletion/Cancel/{_infoUser.Id}/{_businessSettings.BusinessId}",
            SourceType = SourceType.Api,
            RequestType = RequestTypes.Post
        }, false)).Result;
    }
}

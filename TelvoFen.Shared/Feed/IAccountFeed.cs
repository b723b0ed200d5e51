/*
 * Declares account operations: status checks, logout, profile, preference and password updates,
 * token validation, and scheduling or cancelling deletion. All members are asynchronous except
 * HasPendingInformation, which answers synchronously.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models.Account;

namespace TelvoFen.Shared.Feed;

public interface IAccountFeed
{
    bool HasPendingInformation();
    Task<bool> IsEmailConfirmed();
    Task<bool> IsLockoutEnabled();
    Task<bool> IsUserPhoneBlocked();
    /// <summary>
    /// redirectTo defaults to null, so callers may leave out a redirect target.
    /// </summary>
    Task LogoutUser(string redirectTo = null);
    Task<bool> UpdateAccount(UpdateMyAccountModel account);
    Task<bool> UpdateAccountInformation(string genderCode, string dateOfBirth);
    /// <summary>
    /// The password update and both deletion calls return HttpResult instead of a plain flag.
    /// </summary>
    Task<HttpResult> UpdatePassword(UpdatePasswordModel model);
    Task<bool> UpdateUserPreference(string name, string value);
    Task<bool> ValidateEmailConfirmation(string userId, string token);
    Task<bool> ValidateToken(string userId, string token, string tokenType, bool invalidateToken);
    Task<HttpResult> ScheduleDeletion();
    Task<HttpResult> CancelScheduleDeletion();
}

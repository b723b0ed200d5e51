using TelvoFen.Components.Models.User;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models.User;

namespace TelvoFen.Shared.Services;

public interface IInfoUser : IUser
{
    bool ConfirmedEmail { get; set; }
    UserCustomFieldsModel CustomFields { get; set; }
    string Email { get; set; }
    string FullName { get; set; }
    string Gender { get; set; }
    string Id { get; set; }
    bool IsAuthenticated { get; set; }
    bool IsMobile { get; set; }
    string LastName { get; set; }
    bool LockedEnable { get; set; }
    string Name { get; set; }
    bool NotHasPendinInformation { get; set; }
    bool IsPasswordPredefined { get; set; }
    string OrderId { get; set; }
    string PhoneNumber { get; set; }
    string PrefixPhoneCode { get; set; }
    string Token { get; set; }

    /// <summary>
    /// Gets or sets the scheduled deletion.
    /// </summary>
    /// <value>
    /// The scheduled deletion.
    /// </value>
    AccountsScheduledDeletion? ScheduledDeletion { get; set; }

    /// <summary>
    /// Gets the claims principal.
    /// </summary>
    /// <returns></returns>
    Task<System.Security.Claims.ClaimsPrincipal?> GetClaimsPrincipal();

    /// <summary>
    /// Determines whether [is in role] [the specified role].
    /// </summary>
    /// <param name="role">The role.</param>
    /// <returns>
    ///   <c>true</c> if [is in role] [the specified role]; otherwise, <c>false</c>.
    /// </returns>
    bool IsInRole(string role);

    /// <summary>
    /// Loads the user.
    /// </summary>
    /// <param name="user">The user.</param>
    void LoadUser(TelvoFen.Shared.DTO.UserAccountDTO user);
}

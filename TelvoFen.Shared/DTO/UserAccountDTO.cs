/*
 * The user account as the API sends and receives it: sign-in (email and clear-text password),
 * the answer to sign-in and sign-up (authentication state, tokens, profile) and the stored "_claim".
 */
namespace TelvoFen.Shared.DTO;

public class UserAccountDTO
{
    public string Id { get; set; }
    public string Email { get; set; }
    public string UserName { get; set; }
    public string LastName { get; set; }
    public string FullName { get; set; }
    public string PhoneNumber { get; set; }
    public string PrefixPhoneCode { get; set; }
    public string Token { get; set; }
    public string AuthToken { get; set; }
    public string Language { get; set; }
    public string LocalOrderId { get; set; }
    public string BussinesId { get; set; }
    public string ClearTextPassword { get; set; }
    public string DeviceId { get; set; }
    public bool IsAuthenticated { get; set; }
    public bool EmailConfirmed { get; set; }
    public bool LockoutEnabled { get; set; }
    public bool Exists { get; set; }
    public bool? IsPasswordPredefined { get; set; }
    public List<string> RolesList { get; set; }
    public Dictionary<string, string> CustomFields { get; set; }
    public AccountsScheduledDeletion ScheduledDeletion { get; set; }
}

/*
 * Claim type names for values carried in the signed-in user's identity. They cover lock and
 * email-confirmation state, business id, phone number and calling code, the predefined-password
 * flag, a token, roles, and a scheduled-deletion record held as JSON.
 */
namespace TelvoFen.Shared.Constants;

public class CustomClaims
{
    public const string LockedEnableClaim = "LockedEnableClaim";

    public const string ConfirmedEmailClaim = "ConfirmedEmailClaim";

    public const string BusinessIdClaim = "BusinessIdClaim";

    public const string PrefixPhoneCode = "PrefixPhoneCode";

    public const string IsPasswordPredefined = "IsPasswordPredefined";

    public const string PhoneNumber = "PhoneNumber";

    public const string Token = "Token";

    public const string Roles = "Roles";

    public const string ScheduledDeletionJson = "ScheduledDeletionJson";
}

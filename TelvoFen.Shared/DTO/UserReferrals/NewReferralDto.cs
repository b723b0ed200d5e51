/*
 * A new referral: the name and e-mail of the person referred.
 */
namespace TelvoFen.Shared.DTO.UserReferrals;

public class NewReferralDto
{
    public string ReferredUserName { get; set; }
    public string ReferredUserEmail { get; set; }
}

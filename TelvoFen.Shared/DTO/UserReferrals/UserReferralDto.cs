/*
 * A person the user referred, the state of the referral, and whether its e-mail may be sent again.
 */
namespace TelvoFen.Shared.DTO.UserReferrals;

public class UserReferralDto
{
    public string ReferredUserName { get; set; }
    public string ReferredUserEmail { get; set; }
    public string StateDescription { get; set; }
    public bool CanResendEmail { get; set; }
}

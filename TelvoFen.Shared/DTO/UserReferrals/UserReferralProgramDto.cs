/*
 * The business's active referral program; none means referrals are off.
 */
namespace TelvoFen.Shared.DTO.UserReferrals;

public class UserReferralProgramDto
{
}

/*
 * Declares asynchronous referral operations: reading the active referral program, creating,
 * paging, resending, validating and accepting referrals by id.
 */
using TelvoFen.Shared.DTO.UserReferrals;

namespace TelvoFen.Shared.Feed;

public interface IUserReferralsFeed
{
    Task Accept(string referralId);
    Task<UserReferralProgramDto> GetActiveReferralProgram();
    Task<UserReferralDto> New(NewReferralDto dto);
    Task<PaginationResult<UserReferralDto>> GetAll(int pageIndex, int pageSize);
    Task resend(string referralId);
    Task<bool> Validate(string referralId);
}

/*
 * Wraps the referral endpoints: validating and accepting a referral, reading the active program,
 * paging through referrals, resending an invitation and creating a new referral. Each is one sync
 * request with SourceType.LOCAL_THEN_NET. None of the URIs carries the business id or the user id.
 */
using System.Threading.Tasks;
using TelvoFen.Shared.DTO.UserReferrals;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class UserReferralsFeed : IUserReferralsFeed
    {
        private IInfoUser _infoUser;
        private ISync _dataSync;
        private IBusinessSettings _businessSettings;

        public UserReferralsFeed(ISync dataSync, IInfoUser infoUser, IBusinessSettings businessSettings)
        {
            _infoUser = infoUser;
            _dataSync = dataSync;
            _businessSettings = businessSettings;
        }

        /// <summary>
        /// A POST with no body: the referral id travels only in the path, and the boolean Result is
        /// returned as is.
        /// </summary>
        public async Task<bool> Validate(string referralId)
        {
            return (await _dataSync.Get(new DataModel<bool>()
            {
                Uri = $"api/UserReferrals/Validate/{referralId}",
                RequestType = RequestTypes.POST,
                SourceType = SourceType.LOCAL_THEN_NET,
               
            })).Result;
        }


        public async Task Accept(string referralId)
        {
            // The claims principal is awaited and its value discarded, so that call finishes
            // before the accept request starts.
            await _infoUser.GetClaimsPrincipal();

            // The response is typed as string but not returned; the method completes once the sync
            // call does.
            await _dataSync.Get(new DataModel<string>()
            {
                Uri = $"api/UserReferrals/Accept/{referralId}",
                RequestType = RequestTypes.POST,
                SourceType = SourceType.LOCAL_THEN_NET
            });
        }

        public async Task<UserReferralProgramDto> GetActiveReferralProgram()
        {
            return (await _dataSync.Get(new DataModel<UserReferralProgramDto>()
            {
                Uri = $"api/UserReferrals/activeProgram",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.LOCAL_THEN_NET,
            })).Result;
        }
        
        /// <summary>
        /// The path puts page index before page size, the reverse of the order used in
        /// UserRateFeed's approved-ratings path.
        /// </summary>
        public async Task<PaginationResult<UserReferralDto>> GetAll(int pageIndex, int pageSize)
        {
            return (await _dataSync.Get(new DataModel<PaginationResult<UserReferralDto>>()
            {
                Uri = $"api/UserReferrals/all/{pageIndex}/{pageSize}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.LOCAL_THEN_NET,
            })).Result;
        }

        /// <summary>
        /// Like Accept, this posts without a body and ignores the response.
        /// </summary>
        public async Task resend(string referralId)
        {
             await _dataSync.Get(new DataModel<string>()
            {
                Uri = $"api/UserReferrals/resend/{referralId}",
                RequestType = RequestTypes.POST,
                SourceType = SourceType.LOCAL_THEN_NET
            });
        }
        

        /// <summary>
        /// Unlike the other posts here, this one sends the DTO as the body and returns the created
        /// referral from the Result.
        /// </summary>
        public async Task<UserReferralDto> New(NewReferralDto dto)
        {
             return (await _dataSync.Get(new DataModel<UserReferralDto>()
            {
                Uri = $"api/UserReferrals/new",
                PostContentParameters = dto,
                RequestType = RequestTypes.POST,
                SourceType = SourceType.LOCAL_THEN_NET
            })).Result;
        }
    }
}

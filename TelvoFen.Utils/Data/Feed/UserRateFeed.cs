/*
 * Submits order ratings and reads pages of approved ratings for the current business through the
 * sync service. Rate posts a SetRatingDTO built from the arguments, the business id and the user
 * id, with the rating type fixed to "ORDER", and reduces the HttpResult to a bool. Reading
 * approved ratings uses SourceType.NET_THEN_LOCAL and names a local storage entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.UserRate;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.User;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class UserRateFeed : IUserRateFeed
    {
        private ISync _dataSync;
        private IBusinessSettings _businessSettings;
        private IInfoUser _infoUser;
        public UserRateFeed(ISync dataSync, IMonitorStatusNetwork monitorStatusNetwork,
        IInfoUser infoUser, IBusinessSettings businessSettings)
        {
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _dataSync = dataSync;
        }

        /// <summary>
        /// Returns true only when the response holds a Result whose Success is true; a null Result
        /// counts as false.
        /// </summary>
        public async Task<bool> Rate(string orderId, int rate, string review)
        {
            return (await _dataSync.Get(new DataModel<HttpResult>()
            {
                Uri = $"api/UserRate/Insert",
                RequestType = RequestTypes.POST,
                PostContentParameters = new SetRatingDTO()
                {
                    BusinessId= _businessSettings.BusinessId,
                    ObjectId = orderId,
                    Rating = rate,
                    RatingType = "ORDER",
                    Review=review,
                    UserId=_infoUser.Id
                },
                SourceType = SourceType.LOCAL_THEN_NET
            })).Result?.Success==true;
        }


        /// <summary>
        /// The storage name is the same for every page size, page index and rating type, so all
        /// pages share one local entry name.
        /// </summary>
        public async Task<List<UserLatestRateApprovedModel>> GetLatestApprovedUserRatings(int pageSize, int pageIndex, string ratingType = "ORDER")
        {
            return (await _dataSync.Get(new DataModel<List<UserLatestRateApprovedModel>>()
            {
                Uri = $"api/UserRate/LatestApproved/{_businessSettings.BusinessId}/{pageSize}/{pageIndex}/{ratingType}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.NET_THEN_LOCAL,
                LocalStorageName = nameof(DataStorageModel.LatestRateApproved)
            })).Result;
        }
    }
}

/*
 * Records and reads a signed-in user's product browsing history on the server. Every method
 * returns early when the user is not authenticated or the device is offline. The two without a
 * result simply return, and the two with a result return null, so callers must handle null.
 * Nothing is cached locally; each request uses SourceType.DataBase only.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.BrowsingHistory;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.Feed
{
    public class BrowsingHistoryFeed : IBrowsingHistoryFeed
    {
        private readonly IMonitorStatusNetwork _monitorStatusNetwork;
        private readonly IInfoUser _infoUser;
        private readonly ISync _dataSync;
        private readonly IBusinessSettings _businessSettings;
        public BrowsingHistoryFeed(ISync dataSync, IInfoUser infoUser, IMonitorStatusNetwork monitorStatusNetwork, IBusinessSettings businessSettings)
        {
            _monitorStatusNetwork = monitorStatusNetwork;
            _infoUser = infoUser;
            _dataSync = dataSync;
            _businessSettings = businessSettings;
        }

        /// <summary>
        /// Posts the product code with the business and user ids in the body; the response is
        /// awaited but discarded.
        /// </summary>
        public async Task UserProductViewed(string productCode)
        {
            if (_infoUser.IsAuthenticated == false || _monitorStatusNetwork.Online == false)
                return;

            var dataModel = new DataModel<string>
            {
                Uri = "api/BrowsingHistory/UserProductViewed",
                PostContentParameters = new UserProductViewedDto { BusinessId = _businessSettings.BusinessId, ProductCode = productCode, UserId = _infoUser.Id },
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase
            };

            await _dataSync.Get(dataModel);
        }

        /// <summary>
        /// Returns the server's history for this product and user, or null when skipped.
        /// </summary>
        public async Task<BrowsingHistoryResult> BrowsingHistoryProduct(string productCode)
        {
            if (_infoUser.IsAuthenticated == false || _monitorStatusNetwork.Online == false)
                return null;

            var dataModel = new DataModel<BrowsingHistoryResult>
            {
                Uri = "api/BrowsingHistory/BrowsingHistoryProduct",
                PostContentParameters = new BrowsingHistoryProductDto { BusinessId = _businessSettings.BusinessId, ProductCode = productCode, UserId = _infoUser.Id },
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase
            };

            var response = await _dataSync.Get(dataModel);

            return response.Result;
        }

        /// <summary>
        /// Everything, including the history entry id and the integer duration, goes in the URL
        /// path with no body. The response is discarded.
        /// </summary>
        public async Task UpdateDuration(string productCode, string id, int duration)
        {
            if (_infoUser.IsAuthenticated == false || _monitorStatusNetwork.Online == false)
                return;

            var dataModel = new DataModel<string>
            {
                Uri = $"api/BrowsingHistory/UpdateDuration/{_businessSettings.BusinessId}/{productCode}/{_infoUser.Id}/{id}/{duration}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase
            };

            await _dataSync.Get(dataModel);
        }

        /// <summary>
        /// Returns the server's result, or null when skipped for an anonymous or offline user.
        /// </summary>
        public async Task<HttpResult> DeleteProductViewed(string productCode)
        {
            if (_infoUser.IsAuthenticated == false || _monitorStatusNetwork.Online == false)
                return null;

            var dataModel = new DataModel<HttpResult>
            {
                Uri = $"api/BrowsingHistory/DeleteProductViewed/{_businessSettings.BusinessId}/{productCode}/{_infoUser.Id}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase
            };

            var response = await _dataSync.Get(dataModel);

            return response.Result;
        }
    }
}

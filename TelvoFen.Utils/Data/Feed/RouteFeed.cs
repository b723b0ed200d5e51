/*
 * Reads route data for the current business through the shared sync service: the route list, the
 * total weight for an order, and the fares for a destination. Every request is a GET with
 * SourceType.LOCAL_THEN_NET and no LocalStorageName. Each method returns only the Result of the
 * sync response.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class RouteFeed : IRouteFeed
    {
        private ISync DataSync { get; }
        private IMonitorStatusNetwork IMonitorStatusNetwork { get; }
        private IBusinessSettings BusinessSettings { get; }
        private IInfoUser IInfoUser { get; }

        public RouteFeed(ISync dataSync, IMonitorStatusNetwork monitorStatusNetwork,
        IBusinessSettings businessSettings, IInfoUser infoUser)
        {
            DataSync = dataSync;
            IMonitorStatusNetwork = monitorStatusNetwork;
            BusinessSettings = businessSettings;
            IInfoUser = infoUser;
        }

        /// <summary>
        /// The URI carries only the business id; no language is sent.
        /// </summary>
        public async Task<List<RouteModel>> GetRoutes()
        {
            return (await DataSync.Get(new DataModel<List<RouteModel>>
            {
                Uri = $"api/Route/{BusinessSettings.BusinessId}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.LOCAL_THEN_NET
            })).Result;
        }

        /// <summary>
        /// Unlike the other two requests, this path includes the current language, after the order
        /// id and the business id.
        /// </summary>
        public async Task<decimal> GetAmountTotalWeight(string orderId)
        {
            return (await DataSync.Get(new DataModel<decimal>
            {
                Uri = $"api/Route/AmountTotalWeight/{orderId}/{BusinessSettings.BusinessId}/{BusinessSettings.Language}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.LOCAL_THEN_NET
            })).Result;
        }

        /// <summary>
        /// This URI holds only the destination id, with neither business id nor language. The
        /// result is typed as a list of fares, not routes.
        /// </summary>
        public async Task<List<FareModel>> GetRouteByDestination(string destinationId)
        {
            return (await DataSync.Get(new DataModel<List<FareModel>>
            {
                Uri = $"api/Route/RouteByDestination/{destinationId}",
                RequestType = RequestTypes.GET,
                SourceType = SourceType.LOCAL_THEN_NET
            })).Result;
        }
    }

}

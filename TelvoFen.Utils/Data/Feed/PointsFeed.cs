/*
 * Reads the current user's points balance and points transaction history for the configured
 * business through the sync service. Both requests use SourceType.BoomSides when the network
 * monitor reports online and Cache otherwise. Each request has its own local storage key and a
 * save predicate that accepts only non-null data, and a null response from the sync call gives
 * null.
 */
using System;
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
    public class PointsFeed : IPointsFeed
    {
        public ISync _dataSync;
        public IMonitorStatusNetwork _monitorStatusNetwork;
        public IBusinessSettings _businessSettings;
        public IInfoUser _infoUser;
        public PointsFeed(ISync dataSync
            , IMonitorStatusNetwork monitorStatusNetwork
            , IBusinessSettings businessSettings
            , IInfoUser infoUser)
        {
            _dataSync = dataSync;
            _monitorStatusNetwork = monitorStatusNetwork;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
        }
        
        public async Task<List<PointsTransactionModel>> GetPointsTransactionLogs()
        {
            // Transaction history is kept under the "UserLogsPoints" key; the ?. on the awaited
            // response returns null instead of throwing when Get returns null.
            return (await _dataSync.Get<List<PointsTransactionModel>>(new DataModel<List<PointsTransactionModel>>()
            {
                Uri = $"api/Points/Transactions/{_businessSettings.BusinessId}/{_infoUser.Id}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.BoomSides : SourceType.Cache,
                LocalStorageName = "UserLogsPoints",
                SaveConditionalPredicate = (List<PointsTransactionModel> data) => data != null
            }, false))?.Result;
        }
        public async Task<UserPointsModel> GetUserPoints()
        {
            // The balance uses the same request shape with the api/Points/{business}/{user}
            // endpoint and the "UserPoints" key.
            return (await _dataSync.Get<UserPointsModel>(new DataModel<UserPointsModel>()
            {
                Uri = $"api/Points/{_businessSettings.BusinessId}/{_infoUser.Id}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.BoomSides : SourceType.Cache,
                LocalStorageName = "UserPoints",
                SaveConditionalPredicate = (UserPointsModel data) => data != null
            }, false))?.Result;
        }
    }
}

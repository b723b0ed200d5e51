/*
 * Fetches named business custom fields from the server, posting the field names and deserializing
 * the answer into whatever type the caller asks for.
 */
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.Feed
{
    public class BusinessCustomFieldsFeed : IBusinessCustomFieldsFeed
    {
        private ISync _dataSync;
        private IMonitorStatusNetwork _monitorStatusNetwork;

        public BusinessCustomFieldsFeed(ISync dataSync, IMonitorStatusNetwork monitorStatusNetwork)
        {
            _dataSync = dataSync;
            _monitorStatusNetwork = monitorStatusNetwork;
        }

        /// <summary>
        /// Online, the sync layer may answer from the server or its cache; offline, only the local
        /// copy is read. Every call shares the single cache name CustomFields, whatever names are
        /// requested.
        /// </summary>
        public async Task<T> GetCustomFields<T>(List<string> customFielNames)
        {
            var dataModel = new DataModel<T>
            {
                Uri = $"api/Order/BusinessCustomFields/SpecificFieldsByHost",
                RequestType = RequestTypes.Post,
                PostContentParameters = customFielNames,
                SourceType = _monitorStatusNetwork.Online ? SourceType.Auto : SourceType.IndexDb,
                LocalStorageName = "CustomFields"
            };

            var response = await _dataSync.Get(dataModel);
            return response.Result;
        }
    }
}

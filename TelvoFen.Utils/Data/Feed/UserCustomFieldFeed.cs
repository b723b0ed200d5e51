/*
 * Stores and reads custom profile fields for the current user within the current business through
 * the sync service. Both methods return early, with false or null, when the business id is null or
 * empty, and both ask the sync service to validate the security token. Writing posts the field
 * dictionary with SourceType.LOCAL_THEN_NET. Reading picks the network or local source by network
 * status and names a local storage entry.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.User;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class UserCustomFieldFeed : IUserCustomFieldFeed
    {
        ISync _dataSync;
        IInfoUser _infoUser;
        IBusinessSettings _businessSettings;
        IMonitorStatusNetwork _monitorNetwork;

        public UserCustomFieldFeed(ISync dataSync, IInfoUser infoUser, IMonitorStatusNetwork monitorNetwork, IBusinessSettings businessSettings)
        {
            _dataSync = dataSync;
            _infoUser = infoUser;
            _businessSettings = businessSettings;
            _monitorNetwork = monitorNetwork;
        }

        public async Task<bool> UserCustomFields(Dictionary<string, string> dictionary)
        {
            // Without a business id no request is made and false is returned.
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
                return false;

            return (await _dataSync.Get(new DataModel<bool>()
            {
                Uri = $"api/UserCustomFields/Upsert/{_businessSettings.BusinessId}/{_infoUser.Id}",
                RequestType = RequestTypes.POST,
                PostContentParameters = dictionary,
                SourceType = SourceType.LOCAL_THEN_NET,
                ValidateSecurityToken = true
            })).Result;
        }

        /// <summary>
        /// The read also uses POST but sends no body.
        /// </summary>
        public async Task<UserCustomFieldsModel> GetCustomFields() {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
                return null;

            // The OnBeforeSaveInLocalStorage callback returns true only for a non-null response.
            // The fixed key "UserCustomFields" contains neither the user id nor the business id.
            return (await _dataSync.Get(new DataModel<UserCustomFieldsModel>()
            {
                Uri = $"api/UserCustomFields/{_businessSettings.BusinessId}/{_infoUser.Id}",
                RequestType = RequestTypes.POST,
                SourceType = _monitorNetwork.Online ? SourceType.NET : SourceType.LOCAL,
                OnBeforeSaveInLocalStorage = UserCustomFieldsData => Task.FromResult(UserCustomFieldsData != null),
                LocalStorageName = "UserCustomFields",
                ValidateSecurityToken = true
            })).Result;
        }
    }
}

/*
 * Loads a menu list by id or by name for the current business and language. The network status
 * picks the source: SourceType.Empty when online, Storage only when offline. Entries are stored
 * under "Menu" followed by the id or name.
 */
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.Menu;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed
{
    public class MenuFeed : IMenuFeed
    {
        private ISync _dataSync;
        private IBusinessSettings _businessSettings;
        private IMonitorStatusNetwork _monitorStatusNetwork;

        public MenuFeed(ISync sync, IBusinessSettings businessSettings, IMonitorStatusNetwork monitorStatusNetwork)
        {
            _dataSync = sync;
            _businessSettings = businessSettings;
            _monitorStatusNetwork = monitorStatusNetwork;
        }

        public async Task<List<MenuModel>> GetMenuById(string menuId)
        {
            // The storage key is "Menu" + menuId. Business id and language are in the URL but not
            // in the key.
            var getData = await _dataSync.Get(new DataModel<List<MenuModel>>
            {
                Uri = $"api/Menu/{menuId}/{_businessSettings.BusinessId}/{_businessSettings.Language}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.Empty : SourceType.Storage,
                LocalStorageName = "Menu" + menuId
            });

            return getData.Result;
        }

        public async Task<List<MenuModel>> GetMenuByName(string menuName)
        {
            // The by-name key uses the same "Menu" prefix as the by-id key, so the id "main" and
            // the name "main" both map to "Menumain".
            var getData = await _dataSync.Get(new DataModel<List<MenuModel>>
            {
                Uri = $"api/Menu/ByName/{menuName}/{_businessSettings.BusinessId}/{_businessSettings.Language}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.Empty : SourceType.Storage,
                LocalStorageName = "Menu" + menuName
            });

            return getData.Result;
        }
    }
}

/*
 * Fetches language-specific property values for the current business through the shared sync
 * service, either by property name alone or by property name plus an object id. Both methods build
 * the request URI and the local-storage key from the business settings' id and language plus the
 * caller's arguments. Each call picks SourceType.NET or SourceType.LOCAL from the network
 * monitor's Online flag at that moment.
 */
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models.PropertiesByLanguage;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed;


public class PropertiesByLanguageFeed : IPropertiesByLanguageFeed
{
    public ISync _dataSync { get; }
    public IMonitorStatusNetwork _monitorStatusNetwork { get; }
    public IBusinessSettings _businessSettings { get; }

    public PropertiesByLanguageFeed(ISync dataSync, IMonitorStatusNetwork monitorStatusNetwork, IBusinessSettings businessSettings)
    {
        _dataSync = dataSync;
        _monitorStatusNetwork = monitorStatusNetwork;
        _businessSettings = businessSettings;
    }
    /// <summary>
    /// Example: propertyName "Terms" with language "en" gives the storage key
    /// "DeliveryConditions_Terms_en". Because the language is part of the key, each language has
    /// its own stored entry.
    /// </summary>
    public async Task<PropertiesByLanguagesModel> GetPropertyValueByName(string propertyName)
    {
        return (await _dataSync.Get(new DataModel<PropertiesByLanguagesModel>()
        {
            Uri = $"api/PropertiesByLanguage/ValueByName/{_businessSettings.BusinessId}/{_businessSettings.Language}/{propertyName}",
            RequestType = RequestTypes.GET,
            SourceType = _monitorStatusNetwork.Online  ? SourceType.NET : SourceType.LOCAL,
            LocalStorageName = $"{nameof(TypePropertyVariables.DeliveryConditions)}_{propertyName}_{_businessSettings.Language}"
        })).Result;
    }

    /// <summary>
    /// The object id comes before the property name in the URI, but in the storage key it sits
    /// between the name and the language, so each object gets its own entry per property and
    /// language.
    /// </summary>
    public async Task<PropertiesByLanguagesModel> GetPropertyValueByObjectId(string propertyName, string objectId)
    {
        return (await _dataSync.Get(new DataModel<PropertiesByLanguagesModel>()
        {
            Uri = $"api/PropertiesByLanguage/ValueByObjectId/{_businessSettings.BusinessId}/{_businessSettings.Language}/{objectId}/{propertyName}",
            RequestType = RequestTypes.GET,
            SourceType = _monitorStatusNetwork.Online  ? SourceType.NET : SourceType.LOCAL,
            LocalStorageName = $"{nameof(TypePropertyVariables.DeliveryConditions)}_{propertyName}_{objectId}_{_businessSettings.Language}"
        })).Result;
    }
    
}

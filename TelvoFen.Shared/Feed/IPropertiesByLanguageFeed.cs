using TelvoFen.Shared.Models.PropertiesByLanguage;

namespace TelvoFen.Shared.Feed;

public interface IPropertiesByLanguageFeed
{
    /// <summary>
    /// Gets the property value by name.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <returns>Type based in its property</returns>
    public Task<PropertiesByLanguagesModel> GetPropertyValueByName(string propertyName);

    /// <summary>
    /// Gets the property value by object.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    /// <param name="objectId">The object identifier.</param>
    /// <returns>Type based in its property</returns>
    public Task<PropertiesByLanguagesModel> GetPropertyValueByObjectId(string propertyName, string objectId);
}

using TelvoFen.Shared.Models.User;

namespace TelvoFen.Shared.Feed;

public interface IUserCustomFieldFeed
{
    /// <summary>
    /// Gets the custom fields.
    /// </summary>
    /// <returns></returns>
    Task<UserCustomFieldsModel> GetCustomFields();

    /// <summary>
    /// Determines whether [has all fields] [the specified dictionary].
    /// </summary>
    /// <param name="dictionary">The dictionary.</param>
    /// <returns>user custom model</returns>
    Task<bool> UserCustomFields(Dictionary<string, string> dictionary);
}

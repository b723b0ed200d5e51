/*
 * Declares fetching a list of named custom fields as a caller-chosen type T.
 */
namespace TelvoFen.Shared.Feed;

public interface IBusinessCustomFieldsFeed
{
    Task<T> GetCustomFields<T>(List<string> customFielNames);
}

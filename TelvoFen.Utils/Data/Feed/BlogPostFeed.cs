/*
 * Fetches blog categories and the posts in each category for the current business and language,
 * using the Json source when online and local storage otherwise.
 */
using TelvoFen.Shared.Models.Page;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Models.BlogPost;

namespace TelvoFen.Utils.Data.Feed;

public class BlogPostFeed : IBlogPostFeed
{
    ISync _dataSync;
    IBusinessSettings _businessSettings;
    IMonitorStatusNetwork _monitorStatusNetwork;

    public BlogPostFeed(ISync sync, IBusinessSettings businessSettings, IMonitorStatusNetwork monitorStatusNetwork)
    {
        _dataSync = sync;
        _businessSettings = businessSettings;
        _monitorStatusNetwork = monitorStatusNetwork;
    }

    /// <summary>
    /// The local-storage name includes the language, so each language is stored separately; for
    /// example, Language "es" gives "Pages_Blog category_es". The result is asserted non-null with
    /// !.
    /// </summary>
    public async Task<List<CategoryPostModel>> GetCategoryPost()
    {
        return (await _dataSync.Get<List<CategoryPostModel>?>(new DataModel<List<CategoryPostModel>?>()
        {
            Uri = $"api/Blog/{_businessSettings.BusinessId}/{_businessSettings.Language}",
            RequestType = RequestTypes.Get,
            SourceType = _monitorStatusNetwork.Online ? SourceType.Json : SourceType.LocalStorage,
            LocalStorageName = "Pages_Blog category_" + _businessSettings.Language
        }, false)).Result!;
    }

    /// <summary>
    /// Offline reads use a key built from the category and the language; for example, categoryId
    /// "news" with Language "en" gives "Pages_news_en".
    /// </summary>
    public async Task<List<PageModel>?> GetPosts(string categoryId)
    {
        return (await _dataSync.Get<List<PageModel>?>(new DataModel<List<PageModel>?>()
        {
            Uri = $"api/Blog/Posts/{categoryId}/{_businessSettings.BusinessId}/{_businessSettings.Language}",
            RequestType = RequestTypes.Get,
            SourceType = _monitorStatusNetwork.Online ? SourceType.Json : SourceType.LocalStorage,
            LocalStorageName = "Pages" + "_" + categoryId + "_" + _businessSettings.Language
        }, false)).Result;
    }
}

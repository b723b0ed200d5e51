/*
 * Resolves the site's page templates, picks the template for the current platform, and finds
 * pages, the header, the footer and theme colors within it. Templates are held in AllPages, which
 * is filled by GetAllPagesFromService or SetPages, or is read from LocalStoragePages on demand
 * while it is still null. Every page lookup goes through GetAtiveTemplate and then searches that
 * template's Pages list by name, home flag or URL. Template lists come first from a JSON file
 * fetched over HTTP, and fall back to the sync service's api/PWAPages endpoint when that request
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using TelvoFen.Components.Enum;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;

namespace TelvoFen.Utils.Data.Feed
{
    public class PageFeed : IPagesFeed
    {
        private readonly IRuntimeApp _runtimeApp;
        private readonly IMonitorStatusNetwork _monitorStatusNetwork;
        private readonly ISync _sync;
        private readonly LocalStoragePages _localStoragePages;
        private readonly IBusinessSettings _businessSettings;
        private readonly NavigationManager _navigationManager;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// In-memory template list shared by all lookups; while it is null, GetAtiveTemplate reads
        /// local storage on each call and does not store the result here.
        /// </summary>
        public List<TemplatesModel> AllPages { get; set; }

        public PageFeed(ISync dataSync
            , LocalStoragePages localStoragePages
            , IRuntimeApp runtimeApp
            , IBusinessSettings businessSettings
            , IMonitorStatusNetwork monitorStatusNetwork
            , NavigationManager navigationManager
            , IConfiguration configuration)
        {
            _configuration = configuration;
            _runtimeApp = runtimeApp;
            _monitorStatusNetwork = monitorStatusNetwork;
            _sync = dataSync;
            _localStoragePages = localStoragePages;
            _businessSettings = businessSettings;
            _navigationManager = navigationManager;
        }

        public Task<List<TemplatesModel>> GetAllPageFromLocalStorage()
        {
            return Task.FromResult(AllPages);
        }

        public Task<PageModel> GetByByName(string pageName = "")
        {
            return GetPageFromLocalStorage(pageName);
        }

        public Task<PageModel> GetHomePage()
        {
            return GetHomePageLocalStorage();
        }

        public Task<PageModel> GetHeadByUrl()
        {
            return GetPageByUrl();
        }

        public async Task<ComponentsModel> GetHeader()
        {
            TemplatesModel template = await GetAtiveTemplate();

            return template?.HeaderComponent;
        }

        public async Task<ComponentsModel> GetFooter()
        {
            TemplatesModel template = await GetAtiveTemplate();

            return template?.FooterComponent;
        }

        public async Task<string> GetThemeColor()
        {
            // Fills AllPages before the template is resolved: local storage first, then the remote
            // list only when storage returns null; once set, later calls skip both.
            AllPages ??= await _localStoragePages.GetPages() ?? await GetServicePage();

            string id = (await GetAtiveTemplate())?.Id;
            // The color is requested with SourceType.BothSides and stored under "ThemeColor"; the
            // before-save predicate returns true only when the result has a non-empty Value. The
            // caller gets null when the response, its Result or its Value is null.
            var themeColor = await _sync.Get<HttpStringResult>(new DataModel<HttpStringResult>
            {
                Uri = $"api/Styles/ThemeColor/{id}",
                SourceType = SourceType.BothSides,
                LocalStorageName = "ThemeColor",
                OnBeforeSaveInLocalStorage = result => Task.FromResult(!string.IsNullOrEmpty(result?.Value)),
                RequestType = RequestTypes.Get
            }, false);

            return themeColor?.Result?.Value;
        }

        public async Task<string> GetThemeColor(string colorName)
        {
            AllPages ??= await _localStoragePages.GetPages() ?? await GetServicePage();

            string id = (await GetAtiveTemplate())?.Id;
            // Same flow as the overload without a parameter, but each color name has its own
            // endpoint and storage key, e.g. "primary" is stored as "ThemeColor_primary".
            var themeColor = await _sync.Get<HttpStringResult>(new DataModel<HttpStringResult>
            {
                Uri = $"api/Styles/Theme/Color/{colorName}/{id}",
                SourceType = SourceType.BothSides,
                LocalStorageName = $"ThemeColor_{colorName}",
                OnBeforeSaveInLocalStorage = result => Task.FromResult(!string.IsNullOrEmpty(result?.Value)),
                RequestType = RequestTypes.Get
            }, false);

            return themeColor?.Result?.Value;
        }

        public Task<PageModel> GetPageByUrl()
        {
            // Builds a root-relative path with no query or fragment: the relative path
            // "shop/item?x=1#top" splits to "shop/item" and becomes "/shop/item", and at the base
            // address the empty relative path becomes "/".
            string urlToFind = "/" + _navigationManager.ToBaseRelativePath(_navigationManager.Uri).Split('?', '#')[0];

            return GetPageByUrlLocalStorage(urlToFind);
        }

        public Task<PageModel> GetPageByName(string pageName)
        {
            string url = _navigationManager.ToBaseRelativePath(_navigationManager.BaseUri)?.Trim();
            bool isHome = string.IsNullOrEmpty(url);

            return GetPageFromLocalStorage(pageName);
        }

        /// <summary>
        /// Replaces the in-memory list and passes the same list to local storage, so lookups that
        /// later read storage get it too.
        /// </summary>
        public void SetPages(List<TemplatesModel> pages)
        {
            AllPages = pages;
            _localStoragePages.SetPages(pages);
        }

        /// <summary>
        /// When online, the list is fetched and then saved to local storage; when offline, it is
        /// read from storage and may be null. Both branches return true, so the result does not
        /// show whether any templates were found.
        /// </summary>
        public async Task<bool> GetAllPagesFromService()
        {
            if (_monitorStatusNetwork.Online)
            {
                AllPages = await GetServicePage();
                await _localStoragePages.SetPages(AllPages);
            }
            else
            {
                AllPages = await _localStoragePages.GetPages();
            }

            return true;
        }

        private async Task<List<TemplatesModel>> GetServicePage()
        {
            // The business settings' id takes priority over the runtime app's id, and the language
            // defaults to "es" when none is set.
            string businessId = _businessSettings.BusinessId ?? _runtimeApp.BusinessId;
            string language = _businessSettings.Language ?? "es";
            try
            {
                using HttpClient client = new();
                // The file URL joins the configured "PageTemplates" base (or a built-in default),
                // the business id, and "App" or "Web" by platform; the random "v" value from 0 to
                // 99 varies the URL between requests.
                return await client.GetFromJsonAsync<List<TemplatesModel>>((_configuration["PageTemplates"] ?? "https://storage.example/") + businessId + "/Pwa/Content/" + (_runtimeApp.Platform == Platforms.App ? "App" : "Web") + "/components.json?v=" + new Random().Next(0, 100));
            }
            catch (Exception)
            {
                // Any exception from the direct download, such as a failed HTTP status or bad
                // JSON, switches to the sync service, which uses the "Pages" key with
                // ProtectLocalStorage set and a before-save predicate that accepts only a non-null
                // list.
                return (await _sync.Get<List<TemplatesModel>>(new DataModel<List<TemplatesModel>>
                {
                    Uri = $"api/PWAPages/{businessId}/{language}",
                    SourceType = SourceType.BoomSides,
                    ProtectLocalStorage = true,
                    LocalStorageName = "Pages",
                    OnBeforeSaveInLocalStorage = result => Task.FromResult(result is not null),
                    RequestType = RequestTypes.Get
                },false)).Result;
            }
        }

        private ComponentsModel FindComponent(string componentType, List<ComponentsModel> components)
        {
            ComponentsModel component = null;

            if (components == null || components.Count == 0)
            {
                return null;
            }

            foreach (var item in components)
            {
                if (item.Type == componentType)
                {
                    return item;
                }

                component = FindComponent(componentType, item.Children);

                if (component?.Type == componentType)
                {
                    return component;
                }
            }

            return component;
        }

        private async Task<PageModel> GetPageFromLocalStorage(string name)
        {
            TemplatesModel template = await GetAtiveTemplate();

            return template?.Pages?.Find(page => page.Name == name);
        }

        private async Task<TemplatesModel> GetAtiveTemplate()
        {
            // Falls back from AllPages to local storage to an empty list, so the searches below
            // never run on a null list.
            List<TemplatesModel> pages = AllPages ?? await _localStoragePages.GetPages() ?? new();

            if (_runtimeApp.Platform == Platforms.App)
            {
                // On the App platform, a template tagged "App" wins even if another template is
                // marked active.
                TemplatesModel template = pages.Find(t => t.TemplatePlatforms?.Contains("App") ?? false);
                if (template != null)
                {
                    return template;
                }
            }

            // Otherwise the first template tagged with the platform's name or flagged IsActive is
            // taken: for Web with [A tagged App and inactive, B untagged and active], B is chosen.
            // The result is null when nothing matches.
            return pages?.FirstOrDefault(c => (c.TemplatePlatforms?.Contains(_runtimeApp.Platform.ToString()) ?? false) || c.IsActive);
        }

        private async Task<PageModel> GetHomePageLocalStorage()
        {

            TemplatesModel template = await GetAtiveTemplate();

            return template?.Pages?.Find(page => page.IsHome);
        }

        private async Task<PageModel> GetPageByUrlLocalStorage(string url = "/")
        {
            TemplatesModel template = await GetAtiveTemplate();

            return template?.Pages?.Find(page => page.Url == url);
        }

        /// <summary>
        /// Fetches one post page by page and category id for the current business and language,
        /// from both sides when online and from cache when offline, cached under "Pages" plus the
        /// page id.
        /// </summary>
        public async Task<TelvoFen.Shared.Models.Page.PageModel> GetPage(string pageId, string categoryId)
        {
            string businessId = _businessSettings.BusinessId ?? _runtimeApp.BusinessId;
            string language = _businessSettings.Language ?? "es";

            return (await _sync.Get<TelvoFen.Shared.Models.Page.PageModel>(new DataModel<TelvoFen.Shared.Models.Page.PageModel>
            {
                Uri = $"api/Post/{pageId}/{categoryId}/{businessId}/{language}",
                RequestType = RequestTypes.Get,
                SourceType = _monitorStatusNetwork.Online ? SourceType.BothSides : SourceType.Cache,
                LocalStorageName = "Pages" + pageId,
            },false)).Result;
        }
    }
}

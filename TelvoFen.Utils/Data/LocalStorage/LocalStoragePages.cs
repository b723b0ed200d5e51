/*
 * Loads and saves the list of TemplatesModel pages under the "Pages" key.
 */
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.LocalStorage
{
    public class LocalStoragePages
    {
        public ILocalStorageService LocalStorageService { get; set; }

        public LocalStoragePages(ILocalStorageService localStorageService)
        {
            LocalStorageService = localStorageService;
        }
        public Task<List<TemplatesModel>> GetPages()
        {
            // Reader and writer both pass true as the extra argument; keep them matched so a page
            // list is read back the way it was written.
            return LocalStorageService.GetItemAsync<List<TemplatesModel>>("Pages", true);
        }
        public Task SetPages(List<TemplatesModel> pages)
        {
            return LocalStorageService.SetItem("Pages", pages, true);
        }
    }
}

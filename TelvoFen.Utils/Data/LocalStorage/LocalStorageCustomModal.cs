/*
 * Reads and writes a list of strings under the "ModalDisplayed" key.
 */
using TelvoFen.Shared.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.LocalStorage
{
    public class LocalStorageCustomModal
    {
        private ILocalStorageService LocalStorageService { get; set; }

        public LocalStorageCustomModal(ILocalStorageService localStorageService)
        {
            LocalStorageService = localStorageService;
        }
        public Task<List<string>> GetModalDisplayed()
        {
            return LocalStorageService.GetItemAsync<List<string>>("ModalDisplayed");
        }
        /// <summary>
        /// The whole stored list is replaced, so callers pass the full set of names, not only the
        /// new one.
        /// </summary>
        public async Task SaveModalDisplayed(List<string> modalsDisplayed)
        {
            await LocalStorageService.SetItem("ModalDisplayed", modalsDisplayed);
        }
    }
}

/*
 * Reads and writes business settings under one local storage key, either as a BusinessDTO or as
 * any IBusinessSettings.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.LocalStorage;

public class LocalStorageBusiness(ILocalStorageService localStorageService)
{
    public ILocalStorageService LocalStorageService { get; set; } = localStorageService;

    public Task<BusinessDTO> GetPropertiesAsync()
    {
        return LocalStorageService.GetItemAsync<BusinessDTO>(string.Format("BusinessSettings"), false, false);
    }

    /// <summary>
    /// Despite its name this returns void: the write is handed to RunAsync, not awaited. Both
    /// overloads overwrite the same key that GetPropertiesAsync reads.
    /// </summary>
    public void SavePropertiesAsync(BusinessDTO businessSettings)
    {
        LocalStorageService.SetItem("BusinessSettings", businessSettings, false, false).RunAsync();
    }

    public void SavePropertiesAsync(IBusinessSettings businessSettings)
    {
        LocalStorageService.SetItem("BusinessSettings", businessSettings, false, false).RunAsync();
    }

}

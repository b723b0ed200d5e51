/*
 * Wraps a local storage service to keep branch-office choices: the selected office, the service
 * type, the current user address and a default office for each service type. Reads return the
 * service's tasks directly, while writes are started without being awaited, so callers of the Save
 * methods cannot tell when storage completes. GetDefault ties the reads together: it prefers a
 * stored default, then falls back to the cached office list and records what it picks.
 */
using TelvoFen.Shared.DTO.DeliveryArea;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Services;

namespace TelvoFen.Utils.Data.LocalStorage;

public class LocalStorageBranchOffice
    (ILocalStorageService localStorageService)
{
    private ILocalStorageService _localStorageService = localStorageService;

    public void Save(BranchOfficeModel branchOfficeModel)
    {
        _localStorageService.SetItem("SelectedBranchOffices", branchOfficeModel, true, false).RunAsync();
    }

    public Task<List<BranchOfficeModel>> GetAll() 
    {
        return _localStorageService.GetItemAsync<List<BranchOfficeModel>>("BranchOffices", false, false);
    }


    public Task<BranchOfficeModel> Get()
    {
        return _localStorageService.GetItemAsync<BranchOfficeModel>("SelectedBranchOffices", true, false);
    }

    public Task<BranchOfficeModel> GetLocalDefault(string serviceType)
    {
        // Any serviceType other than "OrderPicking", including null, reads the delivery default
        // key.
        return _localStorageService.GetItemAsync<BranchOfficeModel>(serviceType == "OrderPicking" ? "DefaultPickupBranchOffice" : "DefaultDeliveryBranchOffice", true, false);
    }

    public void SaveServiceType(string serviceType)
    {
        _localStorageService.SetItem("ServiceType", serviceType, true, false).RunAsync();
    }

    public Task<string> GetServiceType()
    {
        return _localStorageService.GetItemAsync<string>("ServiceType", true, false);
    }

    public void SaveCurrentUserAddress(UserAddressModel address)
    {
        _localStorageService.SetItem("CurrentUserAddress", address, true, false).RunAsync();
    }

    public Task<UserAddressModel> GetCurrentUserAddress()
    {
        return _localStorageService.GetItemAsync<UserAddressModel>("CurrentUserAddress", true, false);
    }

    public async Task<BranchOfficeModel> GetDefault(string serviceType)
    {
        // A previously stored default wins, so the office list is only scanned when nothing is
        // stored.
        var defaultBranch = await GetLocalDefault(serviceType);

        if (defaultBranch != null)
        {
            return defaultBranch;
        }

        var branches = await GetAll();

        if (branches == null || branches.Count == 0)
        {
            return null;
        }

        // The first choice is an active office flagged as default for the service; only
        // "OrderDelivery" and "OrderPicking" match, so any other service type yields null here and
        // in the fallback.
        var branch = branches
            .Where(b => (serviceType == "OrderDelivery" && b.Delivery == true && b.DefaultDelivery == true && b.Active) || (serviceType == "OrderPicking" && b.PickUp == true && b.DefaultPickup == true && b.Active))
            .FirstOrDefault();


        // no default, get the first one
        if (branch == null)
        {
            // take the first active one by name as the default
            branch = branches
                .Where(b => (serviceType == "OrderDelivery" && b.Delivery == true && b.Active) || (serviceType == "OrderPicking" && b.PickUp == true && b.Active))
                .OrderBy(b => b.Name) // don't break the ordering
                .FirstOrDefault();

            // set the default
            if (branch != null)
            {
                // Storing the fallback means later calls return it at the first step. For example,
                // with active delivery offices named "B" and "A", neither flagged as default, and
                // "OrderDelivery": "A" is picked and saved under DefaultDeliveryBranchOffice.
                _localStorageService.SetItem(serviceType == "OrderPicking" ? "DefaultPickupBranchOffice" : "DefaultDeliveryBranchOffice", branch, true, false).RunAsync();
            }
        }

        return branch;
    }

    internal async Task<BranchOfficeModel> GetBranchOfficeAddress(string key)
    {
        HttpAreaResultDTO defaultAddress = await _localStorageService.GetItemAsync<HttpAreaResultDTO>(key, true, false);

        // Returns null when nothing is stored under the key.
        return defaultAddress?.BranchOffice;
    }
}

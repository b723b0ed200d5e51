/*
 * Reads and changes the current user's saved addresses through _dataSync, scoping each address
 * request by the user id from IInfoUser and, on several routes, by the business id. Only
 * GetAddressBook falls back to local storage when offline; the other requests use the API.
 * ValidateRoute works differently: it checks an address against the route list from IRouteFeed
 * instead of calling the address API.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed;

public class AddressBookFeed : IAddressBookFeed
{
    public ISync _dataSync;
    public IRouteFeed _routeFeed;
    public IMonitorStatusNetwork _monitorStatusNetwork;
    public IBusinessSettings _businessSettings;
    public IInfoUser _infoUser;

    public AddressBookFeed(ISync dataSync, IRouteFeed routeFeed, IMonitorStatusNetwork monitorStatusNetwork, IBusinessSettings businessSettings, IInfoUser infoUser)
    {
        _dataSync = dataSync;
        _routeFeed = routeFeed;
        _monitorStatusNetwork = monitorStatusNetwork;
        _businessSettings = businessSettings;
        _infoUser = infoUser;
    }

    /// <summary>
    /// Online, it reads only the API; offline, it reads the "AddressBook" local-storage entry.
    /// </summary>
    public async Task<List<UserAddressModel>?> GetAddressBook()
    {
        return (await _dataSync.Get<List<UserAddressModel>?>(new DataModel<List<UserAddressModel>?>()
        {
            Uri = $"api/AddressBook/AddressList/{_infoUser.Id}/{_businessSettings.BusinessId}",
            RequestType = RequestTypes.Get,
            SourceType = _monitorStatusNetwork.Online ? SourceType.Api : SourceType.LocalStorage,
            LocalStorageName = "AddressBook"
        }, false)).Result;
    }

    /// <summary>
    /// Overwrites BusinessId and UserId on the caller's DTO, so any values the caller set are
    /// discarded, and the object stays changed after the call.
    /// </summary>
    public async Task<HttpResult> Upsert(UserAddressDTO userAddressDTO)
    {
        userAddressDTO.BusinessId = _businessSettings.BusinessId;
        userAddressDTO.UserId = _infoUser.Id;

        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/AddressBook/UpsertAddress",
            PostContentParameters = userAddressDTO,
            RequestType = RequestTypes.Post,
            SourceType = SourceType.Api
        }, false)).Result!;
    }

    public async Task<bool> IsAddressBookEmpty()
    {
        return (await _dataSync.Get<bool>(new DataModel<bool>()
        {
            Uri = $"api/AddressBook/IsAddressBookEmpty/{_infoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = SourceType.Api
        }, false)).Result;
    }

    /// <summary>
    /// Returns false when the server reports failure or Result is null.
    /// </summary>
    public async Task<bool> DeleteAddress(string addressId)
    {
        return (await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
        {
            Uri = $"api/AddressBook/DeleteAddress/{addressId}",
            RequestType = RequestTypes.Post,
            SourceType = SourceType.Api
        }, false)).Result?.Success ?? false;
    }

    public async Task<UserAddressModel?> GetDefaultAddress()
    {
        return (await _dataSync.Get<UserAddressModel?>(new DataModel<UserAddressModel?>()
        {
            Uri = $"api/AddressBook/Default/{_infoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = SourceType.Api
        }, false)).Result;
    }

    /// <summary>
    /// Unlike GetDefaultAddress, this route carries the business id and sets ValidateSecurityToken.
    /// </summary>
    public async Task<UserAddressModel?> FirstOrDefaultAddress()
    {
        return (await _dataSync.Get<UserAddressModel?>(new DataModel<UserAddressModel?>()
        {
            Uri = $"api/AddressBook/FirstOrDefault/{_businessSettings.BusinessId}/{_infoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = SourceType.Api,
            ValidateSecurityToken = true
        }, false)).Result;
    }

    public async Task<UserAddressModel?> Find(string addressId)
    {
        return (await _dataSync.Get<UserAddressModel?>(new DataModel<UserAddressModel?>()
        {
            Uri = $"api/AddressBook/Find/{addressId}/{_infoUser.Id}",
            RequestType = RequestTypes.Get,
            SourceType = SourceType.Api
        }, false)).Result;
    }

    /// <summary>
    /// A match needs all three fields equal by case-sensitive ordinal string ==, with
    /// StateDepartment compared to Department and TownCity to City. For example, an address in a
    /// city that appears in no route returns false, and an empty route list always returns false.
    /// </summary>
    public async Task<bool> ValidateRoute(UserAddressModel address)
    {
        return (await _routeFeed.GetRoutes()).Any(r =>
        r.Country == address.Country
        && r.Department == address.StateDepartment
        && r.City == address.TownCity);
    }
}

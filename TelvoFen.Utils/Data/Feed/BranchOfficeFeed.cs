/*
 * Decides which branch office and service type the session uses, and reads branch-office data
 * through the sync service. SetServiceAndBranchOffice is the entry point. It restores or defaults
 * the service type, then takes either the pickup path (a stored or user-specific branch office) or
 * the delivery path (the current address, then the branch office serving it). Both paths fall back
 * to a default branch office for the service type. Results are written into the shared branch
 * office settings object, which later calls such as GetOpeningHours and ValidateAvailability read
 * back.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.BranchOffices;
using TelvoFen.Shared.DTO.DeliveryArea;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BranchOffice;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Utils.Data.LocalStorage;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace TelvoFen.Utils.Data.Feed
{
    public class BranchOfficeFeed : IBranchOfficeFeed
    {
        private readonly ISync _dataSync;
        private readonly IBusinessSettings _businessSettings;
        private readonly IInfoUser _infoUser;
        private readonly LocalStorageBranchOffice _localStorageBranchOffice;
        /// <summary>
        /// Shared settings object this class fills: ServiceType, UserAddress and BranchOffice are
        /// written here and read by later calls in this class.
        /// </summary>
        private readonly IBranchOfficeSettings _branchOfficeSettings;
        private readonly IAddressBookFeed _addressBookFeed;
        private readonly IMonitorStatusNetwork _monitorStatus;
        public BranchOfficeFeed(ISync dataSync, IBusinessSettings businessSettings, LocalStorageBranchOffice localStorageBranchOffice, IInfoUser infoUser, IMonitorStatusNetwork monitorStatus, IAddressBookFeed addressBookFeed, IBranchOfficeSettings branchOfficeSettings)
        {
            _dataSync = dataSync;
            _businessSettings = businessSettings;
            _infoUser = infoUser;
            _localStorageBranchOffice = localStorageBranchOffice;
            _branchOfficeSettings = branchOfficeSettings;
            _addressBookFeed = addressBookFeed;
            _monitorStatus = monitorStatus;
        }

        /// <summary>
        /// Returns an empty list when no business is set. Otherwise it returns the sync result,
        /// which is null if the response is null. SourceType.Auto with the name BranchOffices lets
        /// the sync layer answer from its cached copy under that name.
        /// </summary>
        public async Task<List<BranchOfficeModel>> GetBranchOffices()
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId))
                return new();

            var dataModel = new DataModel<List<BranchOfficeModel>>
            {
                Uri = $"api/BranchOffice/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Auto,
                LocalStorageName = "BranchOffices"
            };

            var response = await _dataSync.Get(dataModel);
            return response?.Result;
        }

        /// <summary>
        /// The selection is always stored locally. It is posted to the server only for an
        /// authenticated user, whose id is part of the request path.
        /// </summary>
        public void SaveSelectedBranchOffice(BranchOfficeModel branchOffice)
        {
            _localStorageBranchOffice.Save(branchOffice);

            if (_infoUser.IsAuthenticated)
                SaveBranchOfficeInDB(branchOffice.BrachOfficeId);
        }

        public void SaveSelectedAddress(UserAddressModel userAddress)
        {
            _localStorageBranchOffice.SaveCurrentUserAddress(userAddress);
        }

        /// <summary>
        /// ServiceType is set first because the branch office lookup that follows passes it to the
        /// default branch office fallback. The result is always true; it marks completion, not
        /// success.
        /// </summary>
        public async Task<bool> SetServiceAndBranchOffice()
        {
            await SetServiceType();
            await SetBranchOfficeByServiceType();

            return true; 
        }

        /// <summary>
        /// Pickup selects a branch office directly; any other mode resolves the user's delivery
        /// address first.
        /// </summary>
        private async Task SetBranchOfficeByServiceType()
        {
            if (_branchOfficeSettings.IsPickup)
                await SetBranchOffice();
            else
                await SetAddressAndBranchOffice();
        }

        public void SaveServiceType(string serviceType)
        {
            _localStorageBranchOffice.SaveServiceType(serviceType);
        }

        /// <summary>
        /// The request task is handed to RunAsync instead of being awaited, so
        /// SaveSelectedBranchOffice returns without waiting for the server. SourceType.DataBase
        /// with no cache name keeps nothing locally.
        /// </summary>
        private void SaveBranchOfficeInDB(string branchOfficeId)
        {
            _dataSync.Get<List<BranchOfficeModel>>(new DataModel<List<BranchOfficeModel>>
            {
                Uri = $"api/BranchOffice/Save/{_businessSettings.BusinessId}/{_infoUser.Id}/{branchOfficeId}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase
            }).RunAsync();

        }

        /// <summary>
        /// Reads the branch office last saved for this user, cached under SelectedBranchOffices;
        /// SetBranchOffice calls it only for an authenticated, online user.
        /// </summary>
        private async Task<BranchOfficeModel> GetUserCurrentBranchOffice()
        {
            var dataModel = new DataModel<BranchOfficeModel>
            {
                Uri = $"api/BranchOffice/User/{_businessSettings.BusinessId}/{_infoUser.Id}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Auto,
                LocalStorageName = $"SelectedBranchOffices",
                ProtectLocalStorage = true
            };

            var response = await _dataSync.Get<BranchOfficeModel>(dataModel);

            return response?.Result;
        }

        /// <summary>
        /// Returns an empty list unless both a business and a selected branch office exist. The
        /// cache name includes the branch office id and service type. For id 12 and OrderPicking
        /// the hours are cached as BranchOfficeOpeningHours_12_OrderPicking, separate from the
        /// delivery hours of the same branch office.
        /// </summary>
        public async Task<List<BranchOfficeHourModel>> GetOpeningHours()
        {
            if (string.IsNullOrEmpty(_businessSettings.BusinessId) || string.IsNullOrEmpty(_branchOfficeSettings.BranchOffice?.BrachOfficeId))
                return new();

            var dataModel = new DataModel<List<BranchOfficeHourModel>>
            {
                Uri = $"api/BranchOffice/OpeningHours/{_branchOfficeSettings.BranchOffice?.BrachOfficeId}/{_branchOfficeSettings.ServiceType}",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.Auto,
                LocalStorageName = $"BranchOfficeOpeningHours_{_branchOfficeSettings.BranchOffice?.BrachOfficeId}_{_branchOfficeSettings.ServiceType}",
                ProtectLocalStorage = true
            };

            var response = await _dataSync.Get(dataModel);
            return response?.Result;
        }

        /// <summary>
        /// Local storage is tried first, and the server only when it has nothing for this service
        /// type. The cache name is DefaultPickupBranchOffice only for OrderPicking; any other
        /// value, including null, uses DefaultDeliveryBranchOffice.
        /// </summary>
        private async Task<BranchOfficeModel> GetDefaultBranchOffice(string serviceType)
        {
            var branchOffice = await _localStorageBranchOffice.GetDefault(serviceType);

            if (branchOffice != null)
                return branchOffice;

            var dataModel = new DataModel<BranchOfficeModel>
            {
                Uri = $"api/BranchOffice/Default/{_businessSettings.BusinessId}/{serviceType}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Auto,
                LocalStorageName = serviceType == "OrderPicking" ? "DefaultPickupBranchOffice" : "DefaultDeliveryBranchOffice",
                ProtectLocalStorage = true
            };

            var response = await _dataSync.Get<BranchOfficeModel>(dataModel);

            return response?.Result;
        }

        /// <summary>
        /// Asks the server whether the selected branch office can serve the given date in the
        /// current mode. The mode is sent as OrderPicking or OrderDelivery, derived from IsPickup.
        /// It is server only and never cached.
        /// </summary>
        public async Task<HttpResult> ValidateAvailability(DateTime date, bool skipHoursInAdvance = false)
        {
            var dataModel = new DataModel<HttpResult>
            {
                Uri = "api/BranchOffice/ValidateAvailability",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase,
                PostContentParameters = new ValidateAvailabilityDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    Date = date.ToString("yyyy/MM/dd hh:mm tt", CultureInfo.InvariantCulture),
                    BranchOfficeId = _branchOfficeSettings.BranchOffice.BrachOfficeId,
                    SkipHoursInAdvance = skipHoursInAdvance,
                    ServiceType = _branchOfficeSettings.IsPickup ? "OrderPicking" : "OrderDelivery"
                },
            };

            var response = await _dataSync.Get(dataModel);

            return response?.Result;
        }

        /// <summary>
        /// Same request body as ValidateAvailability, sent to the ValidateAvailabilityOnlyDate
        /// endpoint. The two bodies are built identically, so a change to one should be mirrored in
        /// the other.
        /// </summary>
        public async Task<HttpResult> ValidateAvailabilityOnlyDate(DateTime date, bool skipHoursInAdvance = false)
        {
            var dataModel = new DataModel<HttpResult>
            {
                Uri = "api/BranchOffice/ValidateAvailabilityOnlyDate",
                RequestType = RequestTypes.Post,
                SourceType = SourceType.DataBase,
                PostContentParameters = new ValidateAvailabilityDTO
                {
                    BusinessId = _businessSettings.BusinessId,
                    Date = date.ToString("yyyy/MM/dd hh:mm tt", CultureInfo.InvariantCulture),
                    BranchOfficeId = _branchOfficeSettings.BranchOffice.BrachOfficeId,
                    SkipHoursInAdvance = skipHoursInAdvance,
                    ServiceType = _branchOfficeSettings.IsPickup ? "OrderPicking" : "OrderDelivery"
                },
            };

            var response = await _dataSync.Get(dataModel);

            return response?.Result;
        }

        /// <summary>
        /// A stored value that is null, empty or only whitespace counts as missing, because it is
        /// trimmed before the check; the session then falls back to OrderPicking.
        /// </summary>
        private async Task SetServiceType()
        {
            var serviceType = await _localStorageBranchOffice.GetServiceType();

            if (string.IsNullOrEmpty(serviceType?.Trim()))
                serviceType = SetDefaultServiceType();

            _branchOfficeSettings.ServiceType = serviceType;
        }

        /// <summary>
        /// Persists the default as well as returning it, so the next SetServiceType finds a stored
        /// value.
        /// </summary>
        private string SetDefaultServiceType()
        {
            _localStorageBranchOffice.SaveServiceType("OrderPicking");
            return "OrderPicking";
        }

        /// <summary>
        /// Chooses the branch office for pickup mode, with a null result at any step ending in the
        /// default branch office for the current service type.
        /// </summary>
        private async Task SetBranchOffice()
        {
            // When anonymous or offline, an already selected branch office is kept as is and the
            // method returns. Only when none is selected is the locally saved selection loaded.
            if (_infoUser.IsAuthenticated == false || _monitorStatus.Online == false)
            {
                if (_branchOfficeSettings.BranchOffice == null)
                    _branchOfficeSettings.BranchOffice = await _localStorageBranchOffice.Get();
                else
                    return;
            }
            else if (_infoUser.IsAuthenticated)
            {
                // This branch is reached only when authenticated and online. The server's current
                // branch office for the user replaces any existing selection, even with null.
                _branchOfficeSettings.BranchOffice = await GetUserCurrentBranchOffice();
            }

            if (_branchOfficeSettings.BranchOffice == null)
                _branchOfficeSettings.BranchOffice = await GetDefaultBranchOffice(_branchOfficeSettings.ServiceType);
        }

        /// <summary>
        /// Delivery mode resolves the address before the branch office, because the branch office
        /// is looked up by address. Offline, it reads the answer AvailableAddress cached under
        /// BranchOfficeAddress_{AddressId}; online, it runs the delivery area check again.
        /// Anonymous users, and users without an address, skip the lookup and end at the default
        /// branch office.
        /// </summary>
        private async Task SetAddressAndBranchOffice()
        {
            await SetAddress();

            if (_infoUser.IsAuthenticated && _monitorStatus.Online == false && _branchOfficeSettings.UserAddress != null)
                _branchOfficeSettings.BranchOffice = await _localStorageBranchOffice.GetBranchOfficeAddress($"BranchOfficeAddress_{_branchOfficeSettings.UserAddress.AddressId}");
            else if (_infoUser.IsAuthenticated && _branchOfficeSettings.UserAddress != null)
                _branchOfficeSettings.BranchOffice = await GetBranchOfficeByUserAddress();

            if (_branchOfficeSettings.BranchOffice == null)
                _branchOfficeSettings.BranchOffice = await GetDefaultBranchOffice(_branchOfficeSettings.ServiceType);
        }

        /// <summary>
        /// The locally saved current address wins. Only an authenticated user without one gets the
        /// first address from the address book, which may also be null.
        /// </summary>
        private async Task SetAddress()
        {
            _branchOfficeSettings.UserAddress = await _localStorageBranchOffice.GetCurrentUserAddress();

            if (_infoUser.IsAuthenticated && _branchOfficeSettings.UserAddress == null)
                _branchOfficeSettings.UserAddress = await FirsOrDetaulUserAddress();
        }

        /// <summary>
        /// Offline it reads the cache that AvailableAddress fills. Online it asks the delivery area
        /// service and keeps only the branch office, not the success flag.
        /// </summary>
        private async Task<BranchOfficeModel> GetBranchOfficeByUserAddress()
        {
            if (_monitorStatus.Online == false)
                return await _localStorageBranchOffice.GetBranchOfficeAddress($"BranchOfficeAddress_{_branchOfficeSettings.UserAddress.AddressId}");

            var valid = await AvailableAddress(_branchOfficeSettings.UserAddress);
            return valid.branchOffice;
        }

        /// <summary>
        /// Asks the server which branch office delivers to the address's coordinates. It returns
        /// (false, null) when the response or its result is null.
        /// </summary>
        public async Task<(bool valid, BranchOfficeModel branchOffice)> AvailableAddress(UserAddressModel address, bool saveAddress = true)
        {
            var dataModel = new DataModel<HttpAreaResultDTO>
            {
                Uri = $"api/DeliveryArea/{address.Latitude?.ToString(CultureInfo.InvariantCulture)}/{address.Longitude?.ToString(CultureInfo.InvariantCulture)}/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.Get,
                SourceType = saveAddress ? SourceType.DataBaseAndIndexDb : SourceType.DataBase,
                LocalStorageName = $"BranchOfficeAddress_{address.AddressId}",
                ProtectLocalStorage = true,
                ValidateSecurityToken = true
            };

            var response = await _dataSync.Get(dataModel);
            var result = response?.Result;

            return (result?.Success ?? false, result?.BranchOffice);
        }

        private async Task<UserAddressModel> FirsOrDetaulUserAddress()
        {
            return await _addressBookFeed.FirstOrDefaultAddress();
        }
    }
}

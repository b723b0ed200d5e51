using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.DTO;
using TelvoFen.Components.Enum;
using TelvoFen.Shared.Models.Business;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using Microsoft.JSInterop;
using TelvoFen.Shared.DTO.Business;

namespace TelvoFen.Utils.Data.Feed
{
    /// <summary>
    /// Implementation of IBusinessFeed interface that manages data access operations for business information,
    /// configuration settings, and business-related resources like dialing codes and terms and conditions.
    /// Handles synchronization with the server and local storage management for business data.
    /// </summary>
    public class BusinessFeed : IBusinessFeed
    {
        private ILocalStorageService _storageService;
        public ISync _dataSync;
        public IJSRuntime _jsRuntime;
        private IRuntimeApp _runtimeApp;

        /// <summary>
        /// Stores the last server-synchronized date and time value retrieved from the server.
        /// This can be used to determine when business data was last synchronized.
        /// </summary>
        public string LastDateTime { get; private set; }
        public IBusinessSettings _businessSettings;
        public IMonitorStatusNetwork _monitorStatusNetwork;

        /// <summary>
        /// Initializes a new instance of the <see cref="BusinessFeed"/> class.
        /// Sets up required dependencies for data synchronization, local storage,
        /// JavaScript interop, and business settings.
        /// </summary>
        /// <param name="dataSync">Service for handling data synchronization with the server</param>
        /// <param name="jsRuntime">Service for JavaScript interoperability</param>
        /// <param name="runtimeApp">Service providing runtime information about platform</param>
        /// <param name="businessSettings">Service for managing business settings</param>
        /// <param name="storageService">Service for accessing local storage</param>
        /// <param name="monitorStatusNetwork">Service reporting the network connectivity status</param>
        public BusinessFeed(    ISync dataSync,
                                IJSRuntime jsRuntime,
                                IRuntimeApp runtimeApp,
                                IBusinessSettings businessSettings,
                                ILocalStorageService storageService,
                                IMonitorStatusNetwork monitorStatusNetwork)
        {
            _storageService = storageService;
            _dataSync = dataSync;
            _jsRuntime = jsRuntime;
            _runtimeApp = runtimeApp;
            _businessSettings = businessSettings;
            _monitorStatusNetwork = monitorStatusNetwork;
        }

        /// <summary>
        /// Retrieves the business settings associated with the specified business identifier.
        /// Handles and caches business settings from local storage based on network connectivity status.
        /// </summary>
        /// <param name="businessId">Business identifier to get settings for</param>
        /// <returns>Business settings object with configuration for the specified business</returns>
        public async Task<IBusinessSettings> GetBusiness(string businessId = null)
        {
            if (_runtimeApp.Platform != Platforms.BROWSER && _monitorStatusNetwork.Online)
            {
                return null;
            }

            var settingsResp = await _dataSync.Get<BusinessSettings>(
              new()
              {
                  Uri = $"api/Business/GetBusinessByURL/{businessId}",
                  RequestType = RequestTypes.POST,                  
                  SourceType = _runtimeApp.Platform == Platforms.BROWSER ?
                      _monitorStatusNetwork.Online ? SourceType.FORCE_CLOUD_WITH_LOCAL : SourceType.LOCAL : SourceType.LOCAL,
                  ProtectLocalStorage = true,
                  CompressData = true,
                  OnBeforeSaveInLocalStorage = (business) => { return Task.FromResult(!string.IsNullOrEmpty(business?.BusinessId?.Trim())); },
                  AsyncSuccess = DataSync_Success,
                  LocalStorageName = "BusinessSettings",                  
              }, false);

            var businessSettings = settingsResp.Result;
            _businessSettings.LoadCurrentObject(businessSettings);
            await SetLanguage();
            return businessSettings;
        }

        private async Task SetLanguage()
        {
            string language = "es";
            if (_jsRuntime is IJSInProcessRuntime jSInProcessRuntime)
            {
                language = jSInProcessRuntime.Invoke<string>("blazorCulture.get");
            }
            else
            {
                language = await _jsRuntime.InvokeAsync<string>("blazorCulture.get");
            }
            _businessSettings.Language = GetLanguageId(language ?? "es");
        }

        /// <summary>
        /// Gets the standardized language identifier based on the current culture.
        /// Maps system-specific culture names to application language identifiers.
        /// </summary>
        /// <param name="language">Cultural language identifier string to standardize</param>
        /// <returns>Standardized application language identifier</returns>
        private string GetLanguageId(string language) 
        {
            if (language == "en-US" || language == "en") 
            {
                return "en";
            }
            return "es";
        } 

        /// <summary>
        /// Sets the current business context based on the provided business settings.
        /// Updates the business language from the browser culture.
        /// </summary>
        /// <param name="business">Business configuration to apply to the current context</param>
        public void SetBusiness(BusinessSettings business)
        {
            BusinessSettings businessSettings = business;
            _businessSettings.LoadCurrentObject(businessSettings);
            SetLanguage();
        }

        /// <summary>
        /// Retrieves the list of international dialing codes applicable to the current business.
        /// </summary>
        /// <returns>List of country calling codes for the current business context</returns>
        public async Task<List<CountryCallingCodeModel>> GetDialingCodes()
        {
            var settingsResp = await _dataSync.Get<List<CountryCallingCodeModel>>(
              new()
              {
                  Uri = $"api/Business/DialingCodes/{_businessSettings.BusinessId}",
                  RequestType = RequestTypes.GET,                  
                  SourceType = _monitorStatusNetwork.Online ? SourceType.CLOUD_WITH_LOCAL : SourceType.LOCAL,                  
                  CompressData = true,
                  LocalStorageName = "CallingCodes",
                  OnBeforeSaveInLocalStorage = (List<CountryCallingCodeModel> data) => {
                      return Task.FromResult((data?.Count > 0));
                  }
              }, false);

            return settingsResp.Result;
        }

        /// <summary>
        /// Retrieves the terms and conditions text for the current business configuration.
        /// </summary>
        /// <returns>Terms and conditions text for the current business</returns>
        public async Task<string> GetTermnsAndCondition()
        {
            var settingsResp = await _dataSync.Get<TermsAndConditionModel>(
              new()
              {
                  Uri = $"api/Business/TermnsAndCondition/{_businessSettings.BusinessId}/{_businessSettings.Language}",
                  RequestType = RequestTypes.GET,
                  SourceType = SourceType.CLOUD,
              }, false);

            return settingsResp.Result?.TermsAndConditionValue;
        }

        /// <summary>
        /// Retrieves the list of gender options applicable to the current business.
        /// </summary>
        /// <returns> list of BusinessGenderModel</returns>
        public async Task<List<BusinessGenderModel>> GetGenders()
        {
            var settingsResp = await _dataSync.Get<List<BusinessGenderModel>>(
               new()
               {
                   Uri = $"api/Business/Genders/{_businessSettings.BusinessId}",
                   RequestType = RequestTypes.GET,
                   SourceType = SourceType.CLOUD,
               }, false);
            return settingsResp.Result ?? new List<BusinessGenderModel>();
        }

        /// <summary>
        /// Converts an amount from one currency to another using the business's preferred conversion rates.
        /// </summary>
        /// <param name="amount">The decimal amount to be converted</param>
        /// <param name="toCurrency">The target currency code (ISO format like "USD", "EUR")</param>
        /// <returns>The decimal amount after currency conversion</returns>
        public async Task<decimal> ConvertAmount(decimal amount, string toCurrency) 
        {

            var settingsResp = await _dataSync.Get<decimal>(
              new()
              {
                  Uri = $"api/Business/ConvertAmount/{amount.ToString(System.Globalization.CultureInfo.InvariantCulture)}/{_businessSettings.BusinessId}/{toCurrency}",
                  RequestType = RequestTypes.GET,                  
                  SourceType = SourceType.CLOUD,                  
              }, false);
            return settingsResp?.Result ?? 0.0M;
        }

        /// <summary>
        /// Handles successful data synchronization operations.
        /// </summary>
        /// <param name="obj">Successfully retrieved business settings</param>
        private void DataSync_Success(BusinessSettings obj)
        {            
        }

        /// <summary>
        /// Retrieves the current server time by making a cached request to the server.
        /// If offline, returns the current local machine time.
        /// </summary>
        /// <returns>Current server time as a DateTime object</returns>
        public async Task<DateTime> GetServerTime() 
        {
            if (!_monitorStatusNetwork.Online)
            {
                return DateTime.Now;
            }
            var dataResult = await _dataSync.Get<IDictionary<string, string>>(
                       new()
                       {
                           Uri = $"api/Business/CurrentTime",
                           RequestType = RequestTypes.GET,
                           CacheDuration = TimeSpan.FromSeconds(10),
                           CacheStrategy = CacheStrategy.GLOBAL,
                           SourceType = SourceType.CLOUD                           
                       }, false);

            var utcTime = dataResult.Result?.ContainsKey("utcTime") ?? false
                          ? dataResult.Result["utcTime"]
                          : string.Empty;
            LastDateTime = utcTime;
            if (string.IsNullOrEmpty(utcTime)) 
            {                
                return DateTime.Now;
            }
            else 
            {
                var format = "yyyy-MM-dd HH:mm:sss";

                return DateTime.TryParseExact(
                    utcTime,
                    format,
                    System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None,
                    out DateTime parsedDate)
                    ? parsedDate
                    : DateTime.Now; 
            }            
            
        }

        /// <summary>
        /// Sets the language preference in the server session.
        /// This method synchronizes the selected language with the server.
        /// </summary>
        /// <param name="language">The language code to set (e.g., "en", "es")</param>
        /// <returns>A task representing the asynchronous operation</returns>
        /// <remarks>
        /// This method sends a request to the server to update the language preference in the current session.
        /// It's typically called when a user changes the application language to ensure the server
        /// processes subsequent requests in the selected language.
        /// </remarks>
        public async Task SetLanguageToSession(string language) 
        {
            if (!_monitorStatusNetwork.Online)
            {
                return;
            }
            var dataResult = await _dataSync.Get<IDictionary<string, string>>(
                       new()
                       {
                           Uri = $"api/Business/Session/{language}",
                           RequestType = RequestTypes.POST,                           
                           SourceType = SourceType.CLOUD
                       }, false);
        }

        /// <summary>
        /// Retrieves the basic business data required for the application.
        /// </summary>
        /// <param name="businessId">The unique identifier for the business.</param>
        /// <param name="rebuildLogo">Optional parameter to force rebuilding of the business logo. Default is false.</param>
        /// <param name="invalidateCache">Optional parameter to invalidate business cache. Default is false.</param>
        /// <returns>A Task containing a BusinessDTO object with basic business information. Returns an empty BusinessDTO if offline.</returns>
        public async Task<BusinessDTO> GetBasicData(string businessId, bool? rebuildLogo = false, bool? invalidateCache = false) 
        {
            if (!_monitorStatusNetwork.Online) 
            {
                return new BusinessDTO();
            }            
            var dataResult = await _dataSync.Get<BusinessDTO>(
                       new()
                       {
                           Uri = $"api/Business/BasicData?businessId={businessId}&rebuildLogo={rebuildLogo}&invalidateCache={invalidateCache}",
                           RequestType = RequestTypes.GET,
                           SourceType = SourceType.CLOUD
                       }, false);
            
            return dataResult.Result;
        }
    }
}

/*
 * Fetches the exchange rate for one currency pair for the current business. The network status
 * decides where the data comes from, and each pair is cached under its own local storage entry.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.CurrencyExchange;
using TelvoFen.Shared.Feed;
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Utils.Data.Feed;

public class CurrencyExchangeRateFeed : ICurrencyExchangeRateFeed
{
    ISync _dataSync;
    IBusinessSettings _businessSettings;
    IMonitorStatusNetwork _monitorStatusNetwork;
    public CurrencyExchangeRateFeed(ISync sync, IBusinessSettings businessSettings, IMonitorStatusNetwork monitorStatusNetwork)
    {
        _dataSync = sync;
        _businessSettings = businessSettings;
        _monitorStatusNetwork = monitorStatusNetwork;
    }

    ///<inheritdoc/>
    public async Task<ResponseDto<CurrencyExchangeRateDto>> GetCurrencyExchangeRate(string fromCurrency = "NIO", string toCurrency = "USD")
    {
        // With the defaults this gives "CurrencyExchange_NIO_USD". Order matters: USD→NIO is
        // stored under a different key.
        var storageName = $"CurrencyExchange_{fromCurrency}_{toCurrency}";
        // Online, the data is read from the API and also from storage. Offline, only the stored
        // copy is read, so no request goes out.
        var source = _monitorStatusNetwork.Online ? SourceType.OnlineApiAndStorage : SourceType.Storage;

        // The storage entry is flagged with ProtectLocalStorage, and only the Result of the sync
        // call is returned.
        return (await _dataSync.Get(new DataModel<ResponseDto<CurrencyExchangeRateDto>>
        {
            Uri = $"api/CurrencyExchangeRate/{_businessSettings.BusinessId}/{fromCurrency}/{toCurrency}",
            RequestType = RequestTypes.Get,
            SourceType = source,
            LocalStorageName = storageName,
            ProtectLocalStorage = true
        })).Result;
    }
}

/*
 * Declares an exchange rate lookup whose currencies default to NIO and USD.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.CurrencyExchange;

namespace TelvoFen.Shared.Feed
{
    public interface ICurrencyExchangeRateFeed
    {
        Task<ResponseDto<CurrencyExchangeRateDto>> GetCurrencyExchangeRate(string fromCurrency = "NIO", string toCurrency = "USD");
    }
}

/*
 * Holds one exchange rate that converts a base currency into a target currency.
 */
namespace TelvoFen.Shared.DTO.CurrencyExchange;

public class CurrencyExchangeRateDto
{
    public string? BaseCurrency { get; set; }
    public string? TargetCurrency { get; set; }
    public decimal Rate { get; set; }
}

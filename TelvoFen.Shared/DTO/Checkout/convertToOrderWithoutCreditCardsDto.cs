/*
 * Carries what is needed to turn an order into one paid without a credit card: the order form
 * data, order id, caller IP, language, currency, and the total and shipping amount. Both amounts
 * start at zero when not set.
 */
using TelvoFen.Shared.Models;
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.DTO.Checkout;

public class ConvertToOrderWithoutCreditCardsDto
{
    public string OrderDataForm { get; set; }
    public string OrderId { get; set; }
    public string Ip { get; set; }
    public string Language { get; set; }
    public string Currency { get; set; }
    public decimal Total { get; set; } = 0;
    public decimal ShippingAmount { get; set; } = 0;
}

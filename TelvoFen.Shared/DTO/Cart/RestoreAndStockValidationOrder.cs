/*
 * Carries the identifiers needed to restore an order into a new order id and validate its stock:
 * user and email, business, order type, branch office id and abbreviation, IP and language.
 */
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.DTO.Cart;
public class RestoreAndStockValidationOrder
{
    public string UserId { get; set; }
    public string BusinessId { get; set; }
    public string NewOrderId { get; set; }
    public string OrderType { get; set; }
    public string BranchOfficeAbbreviation { get; set; }
    public string BranchOfficeId { get; set; }
    public string UserEmail { get; set; }
    public string Ipaddress { get; set; }
    public string Language { get; set; }
}

/*
 * The filter of an order list: free text to look for.
 */
namespace TelvoFen.Shared.DTO.Orders;

public class FilterOrderDTO
{
    public string FreeText { get; set; }
}

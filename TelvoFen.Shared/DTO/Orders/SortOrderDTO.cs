/*
 * The order of an order list; empty means the API's default order.
 */
namespace TelvoFen.Shared.DTO.Orders;

public class SortOrderDTO
{
}

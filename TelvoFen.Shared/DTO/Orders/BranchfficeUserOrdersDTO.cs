/*
 * A page of a user's branch-office orders, filtered by free text and sorted.
 */
namespace TelvoFen.Shared.DTO.Orders;

public class BranchfficeUserOrdersDTO
{
    public string BusinessId { get; set; }
    public string UserId { get; set; }
    public FilterOrderDTO Filter { get; set; }
    public SortOrderDTO Sort { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
}

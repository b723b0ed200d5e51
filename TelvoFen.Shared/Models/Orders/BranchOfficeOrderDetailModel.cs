/*
 * One line of a branch-office order.
 */
namespace TelvoFen.Shared.Models.Orders
{
    public class BranchOfficeOrderDetailModel
    {
    }
}

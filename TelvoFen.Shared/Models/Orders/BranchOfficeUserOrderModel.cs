/*
 * A user's branch-office order together with its pickup data.
 */
namespace TelvoFen.Shared.Models.Orders
{
    public class BranchOfficeUserOrderModel
    {
        public BranchOfficeOrderModel Order { get; set; }
        public PickupOrderModel PickupOrder { get; set; }
    }
}

/*
 * The employee picking a branch-office order.
 */
namespace TelvoFen.Shared.Models.Orders
{
    public class PickerUserInfoModel
    {
    }
}

/*
 * The address an order is shipped to.
 */
namespace TelvoFen.Shared.Models.Orders
{
    public class OrderShippingAddressModel
    {
        public string FullAddress { get; set; }
    }
}

/*
 * The shipping address given to the PedidosYa courier.
 */
namespace TelvoFen.Shared.Models.PeYa
{
    public class ShippingAddressDto
    {
    }
}

/*
 * The delivery route found for the selected branch office's area, with its shipping amount.
 */
namespace TelvoFen.Shared.DTO.DeliveryArea;

public class DeliveryRouteDTO
{
    public decimal ShippingAmount { get; set; }
}

/*
 * The business's custom settings that the app reads: the pending-bill status codes for pickup and
 * delivery, the checkout detail mode, the in-transit status code and the quantity step of products.
 */
namespace TelvoFen.Shared.DTO;

public class CustomFieldsDTO
{
    public string PickupPendingBillStatu { get; set; }
    public string DeliveryPendingBillStatu { get; set; }
    public string CheckoutDetailMode { get; set; }
    public string InTransitStatusCode { get; set; }
    public decimal? StepProductQuantity { get; set; }
}

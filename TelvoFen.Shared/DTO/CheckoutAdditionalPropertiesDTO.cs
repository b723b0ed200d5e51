/*
 * What a checkout carries besides card and shipping: buyer, wallet and points, shipping amount,
 * delivery location and data, notes and language.
 */
using TelvoFen.Shared.Models.Checkout;

namespace TelvoFen.Shared.DTO;

public class CheckoutAdditionalPropertiesDTO
{
    public string WalletId { get; set; }
    public string UserEmail { get; set; }
    public string UserName { get; set; }
    public string UserLastName { get; set; }
    public string Identification { get; set; }
    public string UserNotes { get; set; }
    public string Language { get; set; }
    public bool PointsIsCheked { get; set; }
    public bool IsShowShipping { get; set; }
    public bool IsAnonymousSale { get; set; }
    public bool ReceiveByTheUser { get; set; }
    public decimal ShippingAmount { get; set; }
    public decimal Latitude { get; set; }
    public decimal Longitude { get; set; }
    public decimal PointsAcummulate { get; set; }
    public decimal AmountPoint { get; set; }
    public DeliveryData DeliveryData { get; set; }
    public List<string> AttachmentFiles { get; set; }
}

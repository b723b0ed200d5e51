using System.Xml.Serialization;  
  
namespace TelvoFen.Components.Models.Product;  

/// <summary>
/// The discount class.
/// </summary>
public class DiscountModel 
{
    /// <summary>
    /// Gets or sets the message to label the discount end.
    /// </summary>
    public string PromotionEndsInLabel { get; set; }

    /// <summary>
    /// Gets or sets profit percentage formatted.
    /// </summary>
    public string PriceDiscountFormatted { get; set; }

    /// <summary>
    /// Gets or sets discount value formatted.
    /// </summary>
    public string DiscountValueFormatted { get; set; }

    /// <summary> 
    /// Gets or sets whether the Expire/ends section should be displayed 
    /// </summary> 
    /// <value>True to show the Expire/ends section. False, otherwise.</value> 
    public bool? ShowDealExpiryTimer { get; set; }

    /// <summary> 
    /// Gets or sets the date when the promotions ends. 
    /// </summary> 
    public DateTime EndDate { get; set; }
}  

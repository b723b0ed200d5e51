using System.Xml.Serialization;  
  
namespace TelvoFen.Components.Models.Product;  
  
/// <summary>
/// The model to insert the product in the cart.
/// </summary>
public class ProductInCart  
{
    /// <summary>
    /// Gets or sets the product code.
    /// </summary>
    public string ProductCode { get; set; }

    /// <summary>
    /// Gets or sets the group item id.
    /// </summary>
    public string GroupItemId { get; set; }

    /// <summary>
    /// Gets or sets the product type.
    /// </summary>
    public string ProductType { get; set; }

    /// <summary>
    /// Gets or sets the quantity.
    /// </summary>
    public int Quantity { get; set; }
}

using System.Xml.Serialization;  
  
namespace TelvoFen.Components.Models.Product;  
  
/// <summary>
/// The model to insert result result.
/// </summary>
public class InsertInCartResult  
{
    /// <summary>
    /// Gets or sets the success state.
    /// </summary>
    public bool Success { get; set; }
}

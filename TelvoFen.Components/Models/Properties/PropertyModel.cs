using System.Xml.Serialization;  
  
namespace TelvoFen.Components.Models.Properties;  
  
/// <summary>
/// The property model class.
/// </summary>
public class PropertyModel  
{
    /// <summary>
    /// Gets or sets the property name.
    /// </summary>
    public string PropertyName { get; set; }

    /// <summary>
    /// Gets or sets the property value.
    /// </summary>
    public object Value { get; set; }
}

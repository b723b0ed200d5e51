using TelvoFen.Components.Base;  
using TelvoFen.Components.Converters;  
using TelvoFen.Components.Enum;  
using System.Xml.Serialization;  
  
namespace TelvoFen.Components.Models.SocialNetwork;  

/// <summary>  
/// The model for the social network component.  
/// </summary>  
public class SocialNetworkModel : BaseComponent
{  
    /// <summary>  
    /// Gets the horizontal alignment.  
    /// </summary>  
    public TextAlignment HorizontalAlign =>  
        this.GetProperty(TextAlignment.Center);  

    /// <summary>  
    /// Gets the gap.  
    /// </summary>  
    public int Gap =>  
        this.GetProperty(1);  

    /// <summary>  
    /// Gets the social network items.  
    /// </summary>  
    public Social SocialNetworks =>  
        this.GetProperty(new Social());  

    /// <summary>  
    /// Gets the css class for the horizontal alignment.  
    /// </summary>  
    protected string HorizontalAlignCssClass =>  
        ClassNamesConverter.ConvertFlexHorizontalAlign(this.HorizontalAlign);  
}  

using System.Xml.Serialization;  
  
namespace TelvoFen.Components.Models.SocialNetwork;  

/// <summary>  
/// List of items for the social network.  
/// </summary>  
public class Social 
{ 
    /// <summary>  
    /// Gets the list of items.  
    /// </summary>  
    public List<SocialNetworkItem> SocialNetworks { get; set; }  
}  

/// <summary> 
/// The model for the social network item. 
/// </summary> 
public class SocialNetworkItem 
{  
    /// <summary>  
    /// Gets or sets the id.  
    /// </summary>  
    public string Id { get; set; }  

    /// <summary>  
    /// Gets or sets the href.  
    /// </summary>  
    public string Href { get; set; }  

    /// <summary>  
    /// Gets or sets the icon.  
    /// </summary>  
    public string Icon { get; set; }  

    /// <summary>  
    /// Gets or sets the size.  
    /// </summary>  
    public int Size { get; set; }  

    /// <summary>  
    /// Gets or sets the name.  
    /// </summary>  
    public string Name { get; set; }

    /// <summary>  
    /// Gets the icon class.  
    /// </summary>  
    public string Classes => $"{Icon} ph-{Size}x";

    /// <summary> 
    /// Default social network item. 
    /// </summary> 
    public static SocialNetworkItem Default = new()  
    {  
        Id = Guid.NewGuid().ToString(),  
    };  
}

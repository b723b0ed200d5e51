using TelvoFen.Components.Models.Anchor;
  
namespace TelvoFen.Components.PartialViews.Anchor;

/// <summary>  
/// The base class for the anchor component.  
/// </summary>  
public class AnchorComponentBase : AnchorModel
{

}  

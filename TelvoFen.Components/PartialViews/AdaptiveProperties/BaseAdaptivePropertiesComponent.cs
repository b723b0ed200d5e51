using TelvoFen.Components.Models.AdaptiveProperties;  
  
namespace TelvoFen.Components.PartialViews.AdaptiveProperties;  

/// <summary>
/// Component base to create specific adaptive properties components.
/// </summary>
public class BaseAdaptivePropertiesComponent : AdaptivePropertiesModel
{
}  

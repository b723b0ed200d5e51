namespace TelvoFen.Components.PartialViews.AdaptiveProperties;

/// <summary>
/// Component to create adaptive properties components.
/// </summary>
public partial class AdaptivePropertiesComponent : BaseAdaptivePropertiesComponent
{
}

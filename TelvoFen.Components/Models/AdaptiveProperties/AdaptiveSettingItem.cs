using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Models.AdaptiveProperties;

/// <summary>
/// One rule of an adaptive-properties child: the values it applies and when it applies them.
/// </summary>
public class AdaptiveSettingItem
{
    public IComponentViewModel Component { get; set; }
    public Dictionary<string, object> Properties { get; set; }
    public int MaxWidth { get; set; }
    public int MinWidth { get; set; }
    public string Roles { get; set; }
    public string IsAuthenticated { get; set; }
}

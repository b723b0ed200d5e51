using TelvoFen.Components.Models.Base;

namespace TelvoFen.Components.Models.Layout;

/// <summary>
/// Represents the model for the layout component of the application.
/// </summary>
public class LayoutComponentComponentModel : BaseComponentModel
{
    protected string Class => GetProperty<string>(string.Empty);
}

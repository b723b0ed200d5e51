using TelvoFen.Components.Models.Base;

namespace TelvoFen.Components.Models.Menu;

/// <summary>
/// Represents the model for a menu component.
/// </summary>
public class MenuComponentModel : BaseComponentModel { }

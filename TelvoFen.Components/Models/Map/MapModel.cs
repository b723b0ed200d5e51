using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.Map;

/// <summary>
/// Represents the model for a map, which can be displayed and configured within the application.
/// </summary>
public class MapModel : BaseComponent
{
    public MapSettings MapSettings => GetProperty<MapSettings>(null);
}

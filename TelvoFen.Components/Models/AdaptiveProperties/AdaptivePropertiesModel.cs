/*
 * Block that reads width bounds, role names and an authentication filter held as a string through
 * GetProperty; the settings object is requested with a null argument and the filter with All.
 */
using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.AdaptiveProperties;

public class AdaptivePropertiesModel : BaseComponent {
  protected AdaptiveSettings Settings => GetProperty<AdaptiveSettings>(null!);
  protected int MaxWidth => GetProperty(0);
  protected int MinWidth => GetProperty(0);
  protected string Roles => GetProperty(string.Empty);
  protected string IsAuthenticated => GetProperty("All");
}

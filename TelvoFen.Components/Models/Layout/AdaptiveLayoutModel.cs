/*
 * Layout settings read through GetProperty: width bounds defaulting to 0, a roles string, and an
 * authentication filter held as text that defaults to All.
 */
using TelvoFen.Components.Models.Base;

namespace TelvoFen.Components.Models.Layout;

public class AdaptiveLayoutModel : BaseComponentModel
{
    protected int MaxWidth => GetProperty<int>(0);
    protected int MinWidth => GetProperty<int>(0);
    protected string Roles => GetProperty<string>(string.Empty);
    protected string IsAuthenticated  => GetProperty<string>("All");
}

/*
 * Map model base that adds a flag recording whether the map has been initialized.
 */
using TelvoFen.Components.Base;
using TelvoFen.Components.Models.Map;

namespace TelvoFen.Components.PartialViews.Map
{
    public class BaseMapComponent : MapModel
    {
        protected bool MapIsInitialized { get; set; }
    }
}

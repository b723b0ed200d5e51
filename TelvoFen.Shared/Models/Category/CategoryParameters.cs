/*
 * Wraps one set of component property settings.
 */
using TelvoFen.Components.Models.Component;
using System.Text.Json;

namespace TelvoFen.Shared.Models.Category
{
    public class CategoryParameters
    {
        public PropertyComponentModel Property { get; set; }
    }
}

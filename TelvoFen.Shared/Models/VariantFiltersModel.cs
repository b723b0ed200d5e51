/*
 * Pairs a custom filter name with its list of selectable values.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class VariantFiltersModel
    {
        public string CustomName { get; set; }
        public List<VariantValueModel> CustomValues { get; set; }
    }
}

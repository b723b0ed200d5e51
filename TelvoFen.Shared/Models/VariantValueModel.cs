/*
 * One filter value with flags for enabled and selected.
 */
namespace TelvoFen.Shared.Models
{
    public class VariantValueModel
    {
        public string CustomValue { get; set; }
        public bool Enabled { get; set; }
        public bool Selected { get; set; }
    }
}

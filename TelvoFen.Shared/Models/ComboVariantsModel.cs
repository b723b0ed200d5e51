/*
 * Holds the data for one combo variant: identifiers, display text, link targets, a view counter,
 * and price, tax and stock figures. It has no logic, and every member is a plain settable
 * property.
 */
namespace TelvoFen.Shared.Models
{
    public class ComboVariantsModel
    {
        public string ComboBusinessId { get; set; }
        public string ComboCode { get; set; }
        public string ComboParent { get; set; }
        public string ComboColor { get; set; }
        public int ComboViewsCount { get; set; }
        public string ComboResourceLink { get; set; }
        public string ComboRedirectTo { get; set; }
        public decimal ComboPrice { get; set; }
        public int ComboQuantity { get; set; }
        public string ComboTags { get; set; }
        public string ComboName { get; set; }
        public decimal TaxAmount { get; set; }
        public string ComboDescription { get; set; }
        public string ComboAlternativeText { get; set; }
    }
}

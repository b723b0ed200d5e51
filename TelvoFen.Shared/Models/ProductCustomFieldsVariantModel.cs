/*
 * One custom field value of a product variant, keyed by product code, with its language, group,
 * color and an optional image file and link.
 */
namespace TelvoFen.Shared.Models
{
    public class ProductCustomFieldsVariantModel
    {
        public string BusinessId { get; set; }

        public string Color { get; set; }

        public string ProductCode { get; set; }

        public string CustomName { get; set; }

        public string CustomValue { get; set; }

        public string CustomLanguage { get; set; }

        public string CustomGroup { get; set; }

        public string ImageAlternativeText { get; set; }

        public string ImageFileName { get; set; }

        public string ResourceLink { get; set; }
    }
}

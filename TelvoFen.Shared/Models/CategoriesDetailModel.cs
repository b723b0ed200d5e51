/*
 * One row linking a product to a category for a business, with its sort position and detail type.
 */
namespace TelvoFen.Shared.Models
{
    public class CategoriesDetailModel
    {
        public string CategoryCode { get; set; }
        public string ProductCode { get; set; }
        public string BusinessId { get; set; }
        public int SortOrder { get; set; }
        public string DetailType { get; set; }
    }
}

/*
 * One category on the path from the catalog root to a product (the breadcrumb).
 */
namespace TelvoFen.Shared.Models.Product
{
    public class CategoryPathModel
    {
        public string CategoryCode { get; set; }
        public string CategoryName { get; set; }
    }
}

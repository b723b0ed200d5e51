/*
 * Pairs a product code with a sold quantity.
 */
namespace TelvoFen.Shared.Models
{
    public class ProductsSoldModel
    {
        public string ProductCode { get; set; }
        public int Quantity { get; set; }
    }
}

/*
 * Reports stock validation for one product: its code, a status code, the quantity, whether it is
 * in stock, and its price.
 */
using TelvoFen.Shared.Enums;

namespace TelvoFen.Shared.Models.Cart
{
    public class ProductInfoModel
    {
        public string ProductoCode { get; set; }
        public StockValidationInfoCodes InfoCode { get; set; }
        public int Quantity { get; set; }
        public bool InStock { get; set; }
        public decimal ProductPrice { get; set; }
    }
}

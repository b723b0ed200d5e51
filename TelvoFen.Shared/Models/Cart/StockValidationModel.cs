/*
 * Result of a stock check: overall success, the status codes raised, per-product results and the
 * order detail lines involved.
 */
using TelvoFen.Shared.Enums;
using System.Collections.Generic;

namespace TelvoFen.Shared.Models.Cart
{
    public class StockValidationModel
    {
        public bool Success { get; set; }
        public List<StockValidationInfoCodes> Codes { get; set; }
        public List<ProductInfoModel> ProductInfos { get; set; }
        public List<OrdersDetailModel> OrderDetails { get; set; }
    }
}

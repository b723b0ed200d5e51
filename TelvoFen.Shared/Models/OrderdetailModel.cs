/*
 * Represents an order line and its item details, plus a one-shot timer and a pending flag for
 * delaying a change. SetTimer must run before UpdateTimer is used, and Clone makes a shallow copy.
 */
using System.Timers;
using TelvoFen.Shared.Models.Cart;

namespace TelvoFen.Shared.Models
{
    public class OrdersDetailModel : ICloneable
    {
        public string OrderId { get; set; }
        public string IdReference { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Comment { get; set; }
        public string GroupItemID { get; set; }
        public string ProductType { get; set; }
        public string GiftTableId { get; set; }
        public string BusinessId { get; set; }
        public int QtyGeneralProduct { get; set; }
        public bool IsGiftCard { get; set; }
        public decimal? UnitTaxAmount { get; set; }
        public decimal? Quantity { get; set; }
        public decimal UnitPriceAmount { get; set; }
        public decimal UnitDiscountAmount { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
        public List<OrdersItemsDetailModel> ordersitemdetail { get; set; }
        public System.Timers.Timer UpdateTimer { get; set; }
        public bool PendingUpdate { get; set; }
        public bool ShowNotes
        {
            // Trims first, so a comment made only of spaces does not show.
            get { return !string.IsNullOrEmpty(Comment?.Trim()); }
        }

        public ProductInfoModel ProductInfo { get; set; }

        public void SetTimer()
        {
            // Replaces any existing timer. No Elapsed handler is attached and the timer is not
            // started, so the caller must wire it up and start it.
            UpdateTimer = new System.Timers.Timer();
            // With AutoReset false the timer fires once, 1500 ms after it is started.
            UpdateTimer.AutoReset = false;
            UpdateTimer.Interval = TimeSpan.FromSeconds(1.5).TotalMilliseconds;
        }
        public object Clone()
        {
            // MemberwiseClone copies fields shallowly, so the clone shares the ordersitemdetail
            // list, ProductInfo and UpdateTimer with the original.
            return (OrdersDetailModel)this.MemberwiseClone();
        }

    }
    public class OrdersItemsDetailModel
    {

        public string RecordReference { get; set; }
        public string ItemDetailId { get; set; }
        public string GroupItemId { get; set; }
        public string TitleText { get; set; }
        public string ResourceLink { get; set; }
        public decimal? Quantity { get; set; }
        public decimal PriceAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public string Comment { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }
        public decimal? ProductTax { get; set; }

    }
}

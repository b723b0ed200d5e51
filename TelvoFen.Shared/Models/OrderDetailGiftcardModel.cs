/*
 * One gift card line of an order, tied to the order by OrderId, with the referenced item, its
 * image, unit price, a comment and timestamps.
 */
namespace TelvoFen.Shared.Models
{
    public class OrderDetailGiftcardModel
    {
        public string OrderDetailGiftCardId { get; set; }
        public string OrderId { get; set; }
        public string IdReference { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public decimal UnitPriceAmount { get; set; }
        public string Comment { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastModified { get; set; }

    }
}

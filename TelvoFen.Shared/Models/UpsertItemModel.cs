/*
 * Describes an item to insert or update: product code and type, quantity, group and gift table
 * ids, and a raw JSON string.
 */
namespace TelvoFen.Shared.Models
{
    public class UpsertItemModel
    {
        public string ProductCode { get; set; }
        public string ProductType { get; set; }
        public string GroupItemID { get; set; }
        public string GiftTableId { get; set; }
        public string Json { get; set; }
        public int Quantity { get; set; }
    }
}

/*
 * Reports whether an item was inserted, with an error code, a message, an action and the resulting
 * order detail.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.DTO.Cart
{
    public class InsertedResultDTO
    {
        public bool Inserted { get; set; }
        public string ErrorCode { get; set; }
        public string Message { get; set; }
        public string Action { get; set; }
        public OrdersDetailModel OrderDetail { get; set; }
    }
}

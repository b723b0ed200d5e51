/*
 * One status of an order's timeline: its code, name, description, place in the sequence and when
 * the order reached it.
 */
namespace TelvoFen.Shared.Models.Orders
{
    public class OrdersStatusModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Order { get; set; }
        public DateTime? LastModified { get; set; }
    }
}

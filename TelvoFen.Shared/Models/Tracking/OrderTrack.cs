/*
 * Holds an order's status and a separate custom status string.
 */
namespace TelvoFen.Shared.Models.Tracking
{
    public class OrderTrack
    {
        public string Status { get; set; }
        public string CustomStatus { get; set; }
    }
}

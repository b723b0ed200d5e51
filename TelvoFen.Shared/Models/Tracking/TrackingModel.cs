/*
 * Holds an order's current status and whether it was canceled.
 */
namespace TelvoFen.Shared.Models.Tracking
{
    public class TrackingModel
    {
        public string CurrentStatusOrder { get; set; }
        public bool IsCanceled { get; set; }
    }
}

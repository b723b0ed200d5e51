/*
 * Holds a business's points program settings: purchase and exchange values, an optional date
 * window and an on/off status.
 */
namespace TelvoFen.Shared.Models
{
    public class PointsSettingsModel
    {
        public decimal Purchases { get; set; }
        public decimal ExchangeRate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string BusinessId { get; set; }
        public bool Status { get; set; }
    }
}

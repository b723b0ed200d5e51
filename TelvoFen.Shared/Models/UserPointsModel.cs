/*
 * Holds remaining points and a decimal conversion value.
 */
namespace TelvoFen.Shared.Models
{
    public class UserPointsModel
    {
        public int Remaining { get; set; }
        public decimal Convertion { get; set; }
    }
}

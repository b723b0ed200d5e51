/*
 * Records one fare on a route for a delivery option, with a rate, an amount and a deletion flag.
 */
namespace TelvoFen.Shared.Models
{
    public class FareModel
    {
        public string FareId { get; set; }

        public string RouteId { get; set; }

        public string FareDeliveryOption { get; set; }

        public decimal FareRate { get; set; }

        public decimal FareAmount { get; set; }

        public bool IsDeleted { get; set; }
    }
}

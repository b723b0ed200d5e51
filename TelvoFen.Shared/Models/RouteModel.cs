/*
 * Describes a route by country, department and city, with route, business and destination ids and
 * a fare type string.
 */
namespace TelvoFen.Shared.Models
{
    public class RouteModel
    {
        public string Country { get; set; }
        public string Department { get; set; }
        public string City { get; set; }
        public string RouteId { get; set; }
        public string BusinessId { get; set; }
        public string DestinationId { get; set; }
        public string FareType { get; set; }
    }
}

/*
 * Pairs a city name with its destination identifier.
 */
namespace TelvoFen.Shared.Models
{
    public class CityModel
    {
        public string City { get; set; }
        public string DestinationId { get; set; }
    }
}

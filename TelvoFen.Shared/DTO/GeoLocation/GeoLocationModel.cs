using System.Text.Json.Serialization;

namespace TelvoFen.Shared.DTO.GeoLocation
{
    /// <summary>
    /// Where an IP address is, as the IP geolocation service answers.
    /// </summary>
    public class GeoLocationModel
    {
        [JsonPropertyName("country_name")]
        public string CountryName { get; set; }

        [JsonPropertyName("country_capital")]
        public string CountryCapital { get; set; }

        [JsonPropertyName("city")]
        public string City { get; set; }

        [JsonPropertyName("state_prov")]
        public string StateProv { get; set; }
    }
}

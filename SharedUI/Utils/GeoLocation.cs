/*
 * Looks up an IP address through a geolocation web service and formats the place as one string,
 * returning an empty string whenever anything fails.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using TelvoFen.Shared.DTO.GeoLocation;

namespace SharedUI.Utils;

public class GeoLocation
{
    /// <summary>
    /// Address of the IP geolocation service up to its query, set from the "GeoLocation" setting.
    /// </summary>
    public static string ServiceUrl { get; set; } = "https://api.ipgeolocation.io/ipgeo?apiKey=YOUR_IPGEOLOCATION_API_KEY";

    public static async Task<string> GetOriginTransaction(string ip)
    {
        try
        {
            using var client = new HttpClient();
            // A three-second timeout keeps a slow lookup from holding up the caller; a timeout
            // lands in the catch.
            client.Timeout = TimeSpan.FromSeconds(3);
            var response = await client.GetAsync(
                ServiceUrl + "&ip=" + ip);
            var result = await response.Content.ReadFromJsonAsync<GeoLocationModel>();
            // For example, CountryName Chile, CountryCapital Santiago, City Valparaíso and
            // StateProv Valparaíso give "Chile-Santiago, Valparaíso/Valparaíso".
            return result == null ? string.Empty : $"{result.CountryName}-{result.CountryCapital}, {result.City}/{result.StateProv}";
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }
}

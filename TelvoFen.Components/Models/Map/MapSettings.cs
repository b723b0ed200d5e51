/*
 * Map configuration bound to JSON with camelCase names through System.Text.Json attributes: center
 * coordinates, zoom, markers, map type and two feature flags. MarkerIcon describes one pin and
 * offers a shared Default marker.
 */
using System.Text.Json.Serialization;

namespace TelvoFen.Components.Models.Map;

public class MapSettings
{
    [JsonPropertyName("latitude")]
    public decimal Latitude { get; set; }
    
    [JsonPropertyName("longitude")]
    public decimal Longitude { get; set; }
    
    [JsonPropertyName("zoom")]
    public decimal Zoom { get; set; }
    
    [JsonPropertyName("markers")]
    public List<MarkerIcon> Markers { get; set; }
    
    [JsonPropertyName("mapType")] 
    public string MapType { get; set; }

    [JsonPropertyName("showSearchAddress")]
    public bool ShowSearchAddress { get; set; }

    [JsonPropertyName("interactiveMarker")]
    public bool InteractiveMarker { get; set; }

    /// <summary>
    /// Has no setter, so deserialization leaves the GUID generated when each instance is created.
    /// </summary>
    public string Id { get; } = Guid.NewGuid().ToString();
}

public class MarkerIcon
{
    /// <summary>
    /// A single instance created once when the type initializes; its Id is fixed from then on, and
    /// changes to it are seen wherever Default is used.
    /// </summary>
    public static MarkerIcon Default = new MarkerIcon()
    {      
        Latitude = 12.3301295,
        Longitude = 86.1341856,
        Icon = "https://storage.example/resources/default-pin.png",
        Id = Guid.NewGuid().ToString(),
        InfoWindowHtmlContent = "Marcador"
    };
    
    public string Id { get; set; }
    public string Icon { get; set; }
    public string InfoWindowHtmlContent { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public bool IconBackTransparent { get; set; }
}

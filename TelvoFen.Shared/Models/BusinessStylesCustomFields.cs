/*
 * Holds a business's PWA colour settings read from JSON; System.Text.Json maps each upper-case
 * hyphenated key named in JsonPropertyName, such as PWA-MAIN-COLOR, onto its property, and unknown
 * keys are ignored.
 */
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Models
{
    public class BusinessStylesCustomFields
    {
        [JsonPropertyName("PWA-MAIN-COLOR")] 
        public string MainColor { get; set; }
        [JsonPropertyName("PWA-MAIN-LIGHT-COLOR")]
        public string MainLightColor { get; set; }
        [JsonPropertyName("PWA-MAIN-COLOR-HOVER")]
        public string MainColorHover { get; set; }
        [JsonPropertyName("PWA-GRADIENT-TOP-COLOR")]
        public string MainGradiantTopColor { get; set; }
        [JsonPropertyName("PWA-GRADIENT-BOTTOM-COLOR")]
        public string MainGradiantBottomColor { get; set; }

    }
}

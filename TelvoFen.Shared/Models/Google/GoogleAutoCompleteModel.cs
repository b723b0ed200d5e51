/*
 * The places Google's autocomplete suggests for a text, as the API passes them on.
 */
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Models.Google
{
    public class GoogleAutoCompleteModel
    {
        public IEnumerable<Prediction> Predictions { get; set; }
    }

    public class Prediction
    {
        public string Description { get; set; }

        [JsonPropertyName("place_id")]
        public string PlaceId { get; set; }
    }
}

/*
 * Maps a web app manifest JSON document to typed properties; each JsonPropertyName gives the
 * snake_case key used in the file.
 */
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Models
{
    public class ManifestModel
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("short_name")]
        public string ShortName { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; }

        [JsonPropertyName("icons")]
        public Icon[] Icons { get; set; }

        [JsonPropertyName("start_url")]
        public string StartUrl { get; set; }

        [JsonPropertyName("display")]
        public string Display { get; set; }

        [JsonPropertyName("theme_color")]
        public string ThemeColor { get; set; }

        [JsonPropertyName("background_color")]
        public string BackgroundColor { get; set; }
        /// <summary>
        /// Kept as dynamic, so screenshot entries are not checked against any shape when read.
        /// </summary>
        [JsonPropertyName("screenshots")]
        public dynamic Screenshots { get; set; }
    }

    /// <summary>
    /// One entry of the icons array; Sizes stays a single string as written in the manifest and is
    /// not parsed into numbers.
    /// </summary>
    public class Icon
    {
        [JsonPropertyName("src")]
        public string Src { get; set; }

        [JsonPropertyName("sizes")]
        public string Sizes { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }
    }
}

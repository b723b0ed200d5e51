/*
 * Groups product lists for carousels under the JSON keys NEW, MOSTVIEWED and FEATURED.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Models
{
    public class CarouselProductModel
    {
        /// <summary>
        /// Starts every list empty, so JSON missing one of the keys leaves that list empty rather
        /// than null.
        /// </summary>
        public CarouselProductModel()
        {
            New = new List<ProductModel>();
            Mostviewed = new List<ProductModel>();
            Featured = new List<ProductModel>();
        }

        [JsonPropertyName("NEW")]
        public List<ProductModel> New { set; get; }

        [JsonPropertyName("MOSTVIEWED")]
        public List<ProductModel> Mostviewed { set; get; }

        [JsonPropertyName("FEATURED")]
        public List<ProductModel> Featured { set; get; }

      
    }

}

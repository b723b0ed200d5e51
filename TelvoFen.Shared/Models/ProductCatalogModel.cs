/*
 * Holds a catalog product's identity, texts, images, pricing, discount, stock, rating and sales
 * counters, plus its comments, custom-field variants and a UI wish flag.
 */
using System.Text.Json.Serialization;

namespace TelvoFen.Shared.Models
{
    public class ProductCatalogModel
    {
        public string ProductCode { get; set; }

        public string BusinessId { get; set; }

        public string ProductName { get; set; }

        public string ProductDescription { get; set; }

        public string FeaturedImage { get; set; }

        public string SecondImage { get; set; }

        public string Brand { get; set; }

        public string ImageAlternativeText { get; set; }

        public string SecondImageAlternativeText { get; set; }        
        public string RoyaltiesType { get; set; }

        public string ProductType { get; set; }

        public int ViewsCount { get; set; }

        public int SortOrder { get; set; }

        public int ProductsSold { get; set; }

        public int Quantity { get; set; }

        public bool WithDiscount { get; set; }

        public bool InStock { get; set; }

        public bool CollectTax { get; set; }

        public bool ShowInFeatured { get; set; }

        public decimal Price { get; set; }

        public decimal Rating { get; set; }
        public decimal DiscountValue { get; set; }

        public decimal Discount { get; set; }

        public decimal CustomTax { get; set; }

        public DateTime CreationDate { get; set; }
        /// <summary>
        /// A second timestamp kept beside CreationDate; nothing in this class sets it.
        /// </summary>
        public DateTime SaveInLocalStorageDate { get; set; }

        /// <summary>
        /// DiscountData carries the detailed discount period and values alongside the flat
        /// WithDiscount, Discount and DiscountValue fields here.
        /// </summary>
        public DiscountModel DiscountData { get; set; }

        public List<CommentModel> Comments { get; set; }

        public List<ProductCustomFieldsVariantModel> Variants { get; set; }

        /// <summary>
        /// Only Images has a fixed JSON name; the other properties follow whatever naming policy
        /// the serializer is given.
        /// </summary>
        [JsonPropertyName("images")]
        public List<ProductImagesModel> Images { get; set; }

        // is binded to the UI
        public bool IsWish { get; set; }
        
    }
}

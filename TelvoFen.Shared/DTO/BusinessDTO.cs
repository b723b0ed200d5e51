/*
 * Store-wide settings: identity, currency, contact details, analytics ids, main catalog and
 * category, tax rate, and optional site assets such as favicon, manifest, social links and meta
 * data. The data annotations act only when a validator runs. Required then rejects null, empty or
 * whitespace strings, even on properties declared string?.
 */
using TelvoFen.Shared.Models.Business;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.DTO
{
    public class BusinessDTO
    {
        [StringLength(256), Required]
        public string BusinessId { get; set; } = null!;
        [StringLength(256), Required]
        public string? BusinessName { get; set; }
        [StringLength(256), Required]
        public string? BusinessLogo { get; set; }
        /// <summary>
        /// The URL and mail list fields allow up to 2048 characters; the others allow 256 or 200.
        /// </summary>
        [StringLength(2048), Required]
        public string? BusinessURL { get; set; }
        [StringLength(2048), Required]
        public string? ContactMailToList { get; set; }
        [StringLength(256), Required]
        public string? CurrencyCode { get; set; }
        [StringLength(256), Required]
        public string? CurrencySymbol { get; set; }
        [StringLength(256), Required]
        public string? CurrencyNum { get; set; }
        [StringLength(256), Required]
        public string? GoogleAnalyticsId { get; set; }
        [StringLength(256), Required]
        public string? Address { get; set; }
        [StringLength(256), Required]
        public string? Phone { get; set; }
        public bool ForceHTTPS { get; set; }
        [StringLength(256), Required]
        public string? CountryCode { get; set; }
        public FacebookPixelSettings? FacebookPixelSettings { get; set; }
        /// <summary>
        /// Language has only a length limit, so an empty string passes validation.
        /// </summary>
        [StringLength(256)]
        public string Language { get; set; } = null!;
        [StringLength(200), Required]
        public string? MainCatalog { get; set; }
        [StringLength(200), Required]
        public string? MainCategoryCode { get; set; }
        /// <summary>
        /// Required never fails on a non-nullable decimal, since 0 is a value.
        /// ToProductComponentModel divides its businessTax argument by 100, so 19 there means 19
        /// percent.
        /// </summary>
        [Required]
        public decimal BusinessTax { get; set; }
        public string? PublicKey { get; set; }
        public string? Services { get; set; }
        public string? Favicon { get; set; }
        public Models.ManifestModel? manifestJson { get; set; }
        public Models.SocialMediaModel? SocialMedia { get; set; }
        public CustomFieldsDTO? CustomFields { get; set; }
        public List<MetaInformationModel>? MetaInformation { get; set; }
    }
}

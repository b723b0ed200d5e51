/*
 * Business-wide settings contract: identity, branding, contact, currency, locale, tax, catalog,
 * analytics, theme, manifest, social and meta data as properties, plus a feature check by name and
 * a loader that copies from a BusinessSettings object.
 */
using TelvoFen.Components.Models.Footer;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models.Business;
using System.Collections.Generic;

namespace TelvoFen.Shared.ViewModels
{
    public interface IBusinessSettings
    {
        public string BusinessId { get; set; }
        public string BusinessName { get; set; }
        public string Favicon { get; set; }
        public string BusinessLogo { get; set; }
        public string ContactMailToList { get; set; }
        public string BusinessUrl { get; set; }
        public FacebookPixelSettings FacebookPixelSettings { get; set; }
        public string CountryCode { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }
        /// <summary>
        /// Held as a string, like the country and currency codes beside it.
        /// </summary>
        public string CurrencyNum { get; set; }
        public string GoogleAnalyticsId { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public bool ForceHttps { get; set; }
        public string Language { get; set; }
        public string MainCatalog { get; set; }
        public string MainCategoryCode { get; set; }
        public decimal BusinessTax { get; set; }
        public string PublicKey { get; set; }
        public string Services { get; set; }
        public string ThemeColor { get; set; }
        /// <summary>
        /// Lower camel case unlike the other members, and an implementing class must use this exact
        /// name.
        /// </summary>
        public Models.ManifestModel manifestJson { get; set; }
        /// <summary>
        /// The only member here with no setter, so through this interface callers can read the list
        /// but not replace it; SocialMedia below is a separate SocialMediaModel.
        /// </summary>
        List<SocialMedia> SocialMediaList { get; }
        public Models.SocialMediaModel SocialMedia { get; set; }
        public DTO.CustomFieldsDTO CustomFields { get; set; }
        public List<MetaInformationModel> MetaInformation { get; set; }

        bool HasFeature(string featureName);

        /// <summary>
        /// Takes the concrete BusinessSettings type rather than this interface.
        /// </summary>
        void LoadCurrentObject(BusinessSettings businessSettings);
    }
}

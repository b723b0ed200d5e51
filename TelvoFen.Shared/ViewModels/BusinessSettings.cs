/*
 * Holds one business's storefront configuration: identity, currency, contact, analytics ids,
 * enabled services, manifest, social media, custom fields and meta tags. Values arrive either
 * through the implicit conversion from BusinessDTO, which builds a new instance, or through
 * LoadCurrentObject, which overwrites this instance from another one so every holder of the same
 * object sees the new values. HasFeature answers feature checks from the comma-separated Services
 * string. Nothing here validates or changes values; each property holds whatever the source
 * supplied.
 */
using TelvoFen.Components.Models.Footer;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Extensions;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.Business;
using System.Collections.Generic;
using System.Linq;

namespace TelvoFen.Shared.ViewModels
{
    public class BusinessSettings : IBusinessSettings
    {
        public string BusinessId { get; set; }
        public string BusinessName { get; set; }
        public string BusinessLogo { get; set; }
        public string BusinessUrl { get; set; }
        public FacebookPixelSettings FacebookPixelSettings { get; set; }
        public string CountryCode { get; set; }
        public string CurrencyCode { get; set; }
        public string ContactMailToList { get; set; }
        public string CurrencySymbol { get; set; }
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
        public string Favicon { get; set; }
        public string ThemeColor { get; set; }
        public ManifestModel manifestJson { get; set; }
        /// <summary>
        /// Built from SocialMedia on each read rather than stored, and null whenever SocialMedia is
        /// null.
        /// </summary>
        public List<SocialMedia> SocialMediaList => SocialMedia?.ToList();
        public CustomFieldsDTO CustomFields { get; set; }
        public SocialMediaModel SocialMedia { get; set; }
        public List<MetaInformationModel> MetaInformation { get; set; }

        /// <summary>
        /// Splits Services on commas only, with no trimming, and matches whole entries
        /// case-sensitively. For example, "Cart,Wishlist" gives true for "Cart", but "Cart,
        /// Wishlist" gives false for "Wishlist" because the entry is " Wishlist". A null Services
        /// gives false.
        /// </summary>
        public bool HasFeature(string featureName) => Services?.Split(',')?.Contains(featureName) ?? false;

        /// <summary>
        /// Copies every settable property from the argument into this instance. Reference-type
        /// values such as SocialMedia, CustomFields and the MetaInformation list are assigned, not
        /// cloned, so both objects then point to the same instances. A null argument throws on the
        /// first read.
        /// </summary>
        public void LoadCurrentObject(BusinessSettings businessSettings)
        {
            BusinessId = businessSettings.BusinessId;
            CountryCode = businessSettings.CountryCode;
            ThemeColor = businessSettings.ThemeColor;
            FacebookPixelSettings = businessSettings.FacebookPixelSettings;
            ContactMailToList = businessSettings.ContactMailToList;
            BusinessName = businessSettings.BusinessName;
            BusinessLogo = businessSettings.BusinessLogo;
            BusinessUrl = businessSettings.BusinessUrl;
            CurrencyCode = businessSettings.CurrencyCode;
            Favicon = businessSettings.Favicon;
            CurrencySymbol = businessSettings.CurrencySymbol;
            CurrencyNum = businessSettings.CurrencyNum;
            GoogleAnalyticsId = businessSettings.GoogleAnalyticsId;
            Address = businessSettings.Address;
            Phone = businessSettings.Phone;
            ForceHttps = businessSettings.ForceHttps;
            Language = businessSettings.Language;
            MainCatalog = businessSettings.MainCatalog;
            MainCategoryCode = businessSettings.MainCategoryCode;
            BusinessTax = businessSettings.BusinessTax;
            PublicKey = businessSettings.PublicKey;
            Services = businessSettings.Services;
            manifestJson = businessSettings.manifestJson;
            SocialMedia = businessSettings.SocialMedia;
            CustomFields = businessSettings.CustomFields;
            MetaInformation = businessSettings.MetaInformation;
        }

        /// <summary>
        /// Maps BusinessURL to BusinessUrl and ForceHTTPS to ForceHttps. CountryCode, ThemeColor
        /// and FacebookPixelSettings are not set here, so they keep their defaults after a
        /// conversion. A null DTO throws.
        /// </summary>
        public static implicit operator BusinessSettings(BusinessDTO business)
        {
            return new BusinessSettings
            {
                BusinessId = business.BusinessId,
                BusinessName = business.BusinessName,
                BusinessLogo = business.BusinessLogo,
                BusinessUrl = business.BusinessURL,
                ContactMailToList = business.ContactMailToList,
                CurrencyCode = business.CurrencyCode,
                CurrencySymbol = business.CurrencySymbol,
                CurrencyNum = business.CurrencyNum,
                GoogleAnalyticsId = business.GoogleAnalyticsId,
                Address = business.Address,
                Favicon = business.Favicon,
                Phone = business.Phone,
                ForceHttps = business.ForceHTTPS,
                Language = business.Language,
                MainCatalog = business.MainCatalog,
                MainCategoryCode = business.MainCategoryCode,
                BusinessTax = business.BusinessTax,
                PublicKey = business.PublicKey,
                Services = business.Services,
                manifestJson = business.manifestJson,
                SocialMedia = business.SocialMedia,
                CustomFields = business.CustomFields,
                MetaInformation = business.MetaInformation
            };
        }
    }
}

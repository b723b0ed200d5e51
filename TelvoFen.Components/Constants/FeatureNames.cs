/*
 * String identifiers for business features, grouped as top-level constants plus a nested
 * GeneralFeaturesServices class. A value is meant for BaseComponent.HasFeature. That method
 * returns true only when the cascaded business configuration's Services collection contains that
 * exact string. It returns false when the configuration or its Services is null. Because matching
 * is by value, two constants holding the same string, such as OrderEditor here and in the nested
 * class, test the same entry. A field whose name differs from its value is matched by the value.
 */
using System.Linq.Expressions;

namespace TelvoFen.Components.Constants
{
    /// <summary>
    /// Plain non-static class used as a holder of const strings. Consts are compiled into the code
    /// that reads them, so after a value changes, callers in other assemblies must be rebuilt to
    /// see it.
    /// </summary>
    public class FeatureNames
    {
        /// <summary>
        /// Except for MonthlyPayment, each value spells its field name exactly, so the field name
        /// can be read as the service string.
        /// </summary>
        public const string ListMarketing = "ListMarketing";
        public const string Discounts = "Discounts";
        public const string Coupons = "Coupons";
        public const string HasWebsiteAndPicker = "HasWebsiteAndPicker";
        public const string Points = "Points";
        public const string PopUp = "PopUp";
        public const string SocialMedia = "SocialMedia";
        public const string ExpressEditor = "ExpressEditor";
        public const string UploadProducts = "UploadProducts";
        public const string PeYaDelivery = "PeYaDelivery";
        public const string Users = "Users";
        public const string Bulk = "Bulk";
        public const string BulkBranchOffice = "BulkBranchOffice";
        public const string BulkCombos = "BulkCombos";
        public const string BulkComboProducts = "BulkComboProducts";
        public const string ShipingPolicy = "ShipingPolicy";
        public const string CustomPushNotifications = "CustomPushNotifications";
        public const string LockCreditCards = "LockCreditCards";
        public const string Pages = "Pages";
        public const string Galleries = "Galleries";
        public const string News = "News";
        public const string FileRepository = "FileRepository";
        public const string GiftCards= "GiftCards";
        public const string Referrals = "Referrals";
        public const string ProductPriceList = "ProductPriceList";
        /// <summary>
        /// The SM_ prefix is part of the string itself, so the matching entry in Services must
        /// carry it too.
        /// </summary>
        public const string SM_FacebookChat = "SM_FacebookChat";
        public const string SM_WhatsAppButton = "SM_WhatsAppButton";
        public const string SM_FacebookPixel = "SM_FacebookPixel";
        public const string SmartWebPOSLITE = "SmartWebPOSLITE";
        public const string RelatedProducts = "RelatedProducts";
        public const string ConsolidatedProducts = "ConsolidatedProducts";
        public const string ListAbandonedCart = "ListAbandonedCart";
        public const string ListUserRegistered = "ListUserRegistered";
        public const string Subscriptions = "Subscriptions";
        public const string Variants = "Variants";
        public const string OptionsGroup = "OptionsGroup";
        public const string DigitalContent = "DigitalContent";
        public const string OrderResources = "OrderResources";
        public const string OrderEditor = "OrderEditor";
        public const string BookableProducts = "BookableProducts";
        public const string Calendars = "Calendars";
        public const string EmployeeAccounts = "EmployeeAccounts";
        public const string BuyerList = "BuyerList";
        public const string MultiCatalog = "MultiCatalog";
        public const string TrackMonitor = "TrackMonitor";
        /// <summary>
        /// The value differs from the field name, so HasFeature(FeatureNames.MonthlyPayment) looks
        /// for the value string, not "MonthlyPayment".
        /// </summary>
        public const string MonthlyPayment = "PagoFacil";
        public const string ModalsSchedulesDeliveryOrders = "ModalsSchedulesDeliveryOrders";
        public const string UpdateBranchOfficeProductSync = "UpdateBranchOfficeProductSync";
        public const string Pickup = "Pickup";
        public const string TransferPayment = "TransferPayment";
        /// <summary>
        /// The PWA-prefixed entries are feature strings like the rest. HasFeature only reports
        /// whether the string is present in Services. What a disabled login, cart, catalog or
        /// checkout, or a hidden price, means is left to the code that calls it.
        /// </summary>
        public const string PWADisableLogin = "PWADisableLogin";
        public const string PWADisableCart = "PWADisableCart";
        public const string PWADisableCatalog = "PWADisableCatalog";
        public const string PWADisableCheckout = "PWADisableCheckout";
        public const string PWAHidePrice = "PWAHidePrice";
        public const string Tracking = "Tracking";

        /// <summary>
        /// Nested class, so members are reached as FeatureNames.GeneralFeaturesServices.X. Nesting
        /// does not change the value, which HasFeature checks in the same way as the outer
        /// constants.
        /// </summary>
        public class GeneralFeaturesServices
        {
            public const string EmailMarketing = "EmailMarketing";
            public const string AccessByRoles = "AccessByRoles";
            public const string AdvancedShippingRates = "AdvancedShippingRates";
            public const string BranchOffice = "BranchOffice";
            public const string CashOnDelivery = "CashOnDelivery";
            public const string ClosureScheduler = "ClosureScheduler";
            public const string CustomOrderStatus = "CustomOrderStatus";
            public const string Drivers = "Drivers";
            /// <summary>
            /// Same string as the outer FeatureNames.OrderEditor, so either constant tests the same
            /// service entry.
            /// </summary>
            public const string OrderEditor = "OrderEditor";
            /// <summary>
            /// The lowercase first letter is part of the value, so any case-sensitive comparison
            /// needs the stored name written the same way.
            /// </summary>
            public const string ePayFicohsa = "ePayFicohsa";
            public const string GoogleAdsense = "GoogleAdsense";
            public const string MobileStoreApplication = "MobileStoreApplication";
            public const string MultiPages = "MultiPages";
            public const string MultipleCategoriesForQS = "MultipleCategoriesForQS";
            public const string OnlineDetailPayment = "OnlineDetailPayment";
            public const string OnlineForm = "OnlineForm";
            public const string OnlinePayment = "OnlinePayment";
            public const string OnlinePaymentCard = "OnlinePaymentCard";
            public const string OnlineRecurrent = "OnlineRecurrent";
            public const string Pagadito = "Pagadito";
            public const string PayMe = "PayMe";
            public const string Paypal = "Paypal";
            public const string PosMovil = "PosMovil";
            public const string QuickService = "QuickService";
            public const string QuickServiceCart = "QuickServiceCart";
            public const string QuickServiceContentWebsite = "QuickServiceContentWebsite";
            public const string QuickServiceSimplePay = "QuickServiceSimplePay";
            public const string ShopingCenter = "ShopingCenter";
            public const string Store = "Store";
            public const string SyncFacebookProducts = "SyncFacebookProducts";
            public const string YoutubeVideoGallery = "YoutubeVideoGallery";
        }
    }
}

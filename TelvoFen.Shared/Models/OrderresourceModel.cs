/*
 * Defines two order-linked records. One is an extra named property with its type, format and user
 * visibility. The other is a file resource with its links, thumbnail and optional expiry.
 */
using System;

namespace TelvoFen.Shared.Models
{
    public class AdditionalPropertiesOrderModel
    {
        public string BusinessId { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public string PropertyUserName { get; set; }

        public string Value { get; set; }

        public bool VisibleToUser { get; set; }

        public string Format { get; set; }

        public string OrderId { get; set; }
    }

    public class OrdersResourceModel
    {
        public string ThumbnailResourceLink { get; set; }

        /// <summary>
        /// Kept beside ResourceLink as a separate string; nothing here derives one from the other.
        /// </summary>
        public string ResourceSignedLink { get; set; }

        public string TypeName { get; set; }
        
        public string BusinessId { get; set; }

        public string OrderResourceId { get; set; }

        public string OrderId { get; set; }

        public string ResourceLink { get; set; }

        public string ResourceDescription { get; set; }

        public DateTime CreationDate { get; set; }

        /// <summary>
        /// A null ExpirationDate means no expiry is set, unlike the non-nullable CreationDate.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        public string Thumbnail { get; set; }
    }
}

/*
 * Describes a branch office of a business, including its mail lists, fare and shipping amounts,
 * delivery options and map coordinates stored as text. GetLatitude and GetLongitude turn those
 * coordinates into numbers.
 */
using System;
using System.Globalization;

namespace TelvoFen.Shared.Models.BranchOffice
{
    public class BranchOfficeModel
    {
        public string BrachOfficeId { get; set; }
        public string BusinessId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public bool Active { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string CheckoutMailCC { get; set; }
        public string CheckoutMailReplyToList { get; set; }
        public string ContactMailToList { get; set; }
        public string Abbreviation { get; set; }
        public string FareType { get; set; }
        public decimal FareAmount { get; set; }
        public decimal ShippingAmount { get; set; }

        /// <summary>
        /// Zona de despacho
        /// </summary>
        public string DeliveryAreaId { get; set; } = null;

        /// <summary>
        /// These flags default to null, so an unset option can be told apart from an explicit
        /// false.
        /// </summary>
        public bool? Delivery { get; set; } = null;
        public bool? PickUp { get; set; } = null;
        public bool? DefaultDelivery { get; set; } = null;
        public bool? DefaultPickup { get; set; } = null;

        public double GetLatitude()
        {
            try
            {
                // Parses with the invariant culture, so a dot is the decimal separator, e.g.
                // "-34.90" gives -34.9. Null, empty or unparsable text gives 0, which looks the
                // same as a real zero coordinate.
                double.TryParse(Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);

                return value;
            }
            catch (Exception)
            {
                return 0d;
            }
        }

        public double GetLongitude()
        {
            try
            {
                double.TryParse(Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double value);

                return value;
            }
            catch (Exception)
            {
                return 0d;
            }
        }

        /// <summary>
        /// A null or whitespace-only address counts as absent.
        /// </summary>
        public bool AdressVisible => !string.IsNullOrEmpty(Address?.Trim());
    }
}

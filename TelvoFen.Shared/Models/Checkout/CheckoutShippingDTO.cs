/*
 * Carries the shipping details of a checkout: destination and route ids, recipient names,
 * identification and phone, address lines, city, department, country, and whether to save the
 * address, plus a separate PeYa shipping address.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using TelvoFen.Shared.Models.PeYa;

namespace TelvoFen.Shared.Models.Checkout
{
    public class CheckoutShippingDTO
    {
        public string DestinationId { get; set; }
        public string RouteQSId { get; set; }
        public bool ReceiveByTheUser { get; set; }
        public string Identification { get; set; }
        public string UserName { get; set; }
        public string LastName { get; set; }
        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string UserPhone { get; set; }
        public string City { get; set; }
        public string Department { get; set; }
        public string Country { get; set; }
        public string AdressName { get; set; }
        public bool SaveAddress { get; set; }
        
        public ShippingAddressDto PeYaShippingAddress { get; set; }
    }
}

/*
 * Holds a user's delivery address, starts most text fields as empty strings, and converts to
 * UserAddressDTO through an implicit operator that renames fields and flattens the nullable
 * values. FullAddress builds a one-line display string from state, city, address type and first
 * line.
 */
using TelvoFen.Shared.DTO;
using System.Collections.Generic;

namespace TelvoFen.Shared.Models
{
    public class UserAddressModel
    {
        /// <summary>
        /// AddressId, UserId, BussinesId, AddressName, CompanyName, AddressLine1, StateDepartment,
        /// TownCity and DeliveryNote are not set here and start as null; IsDefault starts false and
        /// the coordinates start at 0 rather than null.
        /// </summary>
        public UserAddressModel()
        {
            AddressLine2 = string.Empty;
            Country = string.Empty;
            IdentificationUser = string.Empty; Phone = string.Empty;
            PostcodeZip = string.Empty; FirstName = string.Empty; LastName = string.Empty;
            AddresstypeType = string.Empty; EmailAddress = string.Empty;

            IsDefault = false;

            Latitude = 0;
            Longitude = 0;
        }

        public string AddressId { get; set; }
        public string UserId { get; set; }
        public string BussinesId { get; set; }
        public string AddressName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string Country { get; set; }
        public string StateDepartment { get; set; }
        public string TownCity { get; set; }
        public string PostcodeZip { get; set; }
        public string Phone { get; set; }
        public string EmailAddress { get; set; }
        public string DeliveryNote { get; set; }
        public string AddresstypeType { get; set; }
        public string IdentificationUser { get; set; }

        public bool? IsDefault { get; set; }

        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }

        public string FullAddress
        {
            get
            {
                // With StateDepartment "North", TownCity "Springfield", AddresstypeType "Home" and
                // AddressLine1 "12 Main St" this gives "North, Springfield (Home) 12 Main St";
                // null parts become empty text and the separators stay.
                return $"{StateDepartment}, {TownCity} ({AddresstypeType}) {AddressLine1}";
            }
        }

        /// <summary>
        /// A null model converts to null; a null IsDefault becomes false and null coordinates
        /// become 0.00m. AddressLine1 maps to Address, TownCity to City, StateDepartment to
        /// Department and DeliveryNote to Notes.
        /// </summary>
        public static implicit operator UserAddressDTO(UserAddressModel userAddress)
        {
            if (userAddress != null)
            {
                UserAddressDTO userAddressDto = new UserAddressDTO()
                {
                    Address = userAddress.AddressLine1,
                    Address2 = userAddress.AddressLine2,
                    AddressId = userAddress.AddressId,
                    AddressName = userAddress.AddressName,
                    AddressType = userAddress.AddresstypeType,
                    BusinessId = userAddress.BussinesId,
                    City = userAddress.TownCity,
                    Country = userAddress.Country,
                    CompanyName = userAddress.CompanyName,
                    Department = userAddress.StateDepartment,
                    Email = userAddress.EmailAddress,
                    FirstName = userAddress.FirstName,
                    LastName = userAddress.LastName,
                    Identification = userAddress.IdentificationUser,
                    IsDefault = userAddress.IsDefault.GetValueOrDefault(),
                    Latitude = userAddress.Latitude.GetValueOrDefault(0.00m),
                    Longitude = userAddress.Longitude.GetValueOrDefault(0.00m),
                    Notes = userAddress.DeliveryNote,
                    Phone = userAddress.Phone,
                    PostcodeZip = userAddress.PostcodeZip,
                    UserId = userAddress.UserId
                };

                return userAddressDto;
            }
            return null;
        }

    }
}

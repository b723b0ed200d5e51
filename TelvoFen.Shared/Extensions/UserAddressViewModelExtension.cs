/*
 * Maps customer addresses among three shapes: UserAddressViewModel used by forms, UserAddressModel
 * kept in storage, and UserAddressDTO sent to the server. The view model and the model share field
 * names. The DTO renames several, such as AddressLine1 to Address, DeliveryNote to Notes,
 * StateDepartment to Department, TownCity to City, IdentificationUser to Identification and
 * EmailAddress to Email, and each method pairs these by hand. Nullable coordinates read from the
 * view model or the model fall back to 0.00. A field added to one shape is dropped by any method
 * here that does not also map it.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.ViewModels;

namespace TelvoFen.Shared.Extensions
{
    public static class UserAddressViewModelExtension
    {
        /// <summary>
        /// Form to server. IsDefault counts only when it equals true, so a null becomes false. Null
        /// coordinates become 0.00, so an address without coordinates is sent as 0, 0. EmailAddress
        /// becomes Email on the DTO.
        /// </summary>
        public static UserAddressDTO ToUserAddressDTO(this UserAddressViewModel userAddressViewModel)
        {
            return new UserAddressDTO
            {
                AddressId = userAddressViewModel.AddressId,
                Address = userAddressViewModel.AddressLine1,
                Address2 = userAddressViewModel.AddressLine2,
                AddressName = userAddressViewModel.AddressName,
                AddressType = userAddressViewModel.AddresstypeType,
                BusinessId = userAddressViewModel.BussinesId,
                CompanyName = userAddressViewModel.CompanyName,
                Country = userAddressViewModel.Country,
                Notes = userAddressViewModel.DeliveryNote,
                FirstName = userAddressViewModel.FirstName,
                Identification = userAddressViewModel.IdentificationUser,
                IsDefault = userAddressViewModel.IsDefault == true,
                LastName = userAddressViewModel.LastName,
                Latitude = userAddressViewModel.Latitude ?? 0.00m,
                Longitude = userAddressViewModel.Longitude ?? 0.00m,
                Phone = userAddressViewModel.Phone,
                PostcodeZip = userAddressViewModel.PostcodeZip,
                Department = userAddressViewModel.StateDepartment,
                Email = userAddressViewModel.EmailAddress,
                City = userAddressViewModel.TownCity,
                UserId = userAddressViewModel.UserId,
            };
        }

        public static List<UserAddressViewModel> ToUserAddressViewModel(this List<UserAddressModel> addressBook)
        {
            // ToList runs the mapping once, so the returned list holds its own view models. An
            // empty address book gives an empty list; a null one throws ArgumentNullException.
            // Each item maps exactly as in the single-address overload below.
            return addressBook.Select(address => new UserAddressViewModel
            {
                AddressId = address.AddressId,
                AddressLine1 = address.AddressLine1,
                AddressLine2 = address.AddressLine2,
                AddressName = address.AddressName,
                AddresstypeType = address.AddresstypeType,
                BussinesId = address.BussinesId,
                CompanyName = address.CompanyName,
                Country = address.Country,
                DeliveryNote = address.DeliveryNote,
                FirstName = address.FirstName,
                IdentificationUser = address.IdentificationUser,
                IsDefault = address.IsDefault == true,
                LastName = address.LastName,
                Latitude = address.Latitude ?? 0.00m,
                Longitude = address.Longitude ?? 0.00m,
                Phone = address.Phone,
                PostcodeZip = address.PostcodeZip,
                StateDepartment = address.StateDepartment,
                EmailAddress = address.EmailAddress,
                TownCity = address.TownCity,
                UserId = address.UserId,
            }).ToList();
        }

        public static UserAddressModel ToUserAddressModel(this UserAddressViewModel address)
        {
            // Unlike the other view-model mappings, IsDefault is copied unchanged rather than
            // compared with true. Coordinates still fall back to 0.00.
            return new UserAddressModel
            {
                AddressId = address.AddressId,
                AddressLine1 = address.AddressLine1,
                AddressLine2 = address.AddressLine2,
                AddressName = address.AddressName,
                AddresstypeType = address.AddresstypeType,
                BussinesId = address.BussinesId,
                CompanyName = address.CompanyName,
                Country = address.Country,
                DeliveryNote = address.DeliveryNote,
                FirstName = address.FirstName,
                IdentificationUser = address.IdentificationUser,
                IsDefault = address.IsDefault,
                LastName = address.LastName,
                Latitude = address.Latitude ?? 0.00m,
                Longitude = address.Longitude ?? 0.00m,
                Phone = address.Phone,
                PostcodeZip = address.PostcodeZip,
                StateDepartment = address.StateDepartment,
                EmailAddress = address.EmailAddress,
                TownCity = address.TownCity,
                UserId = address.UserId,
            };
        }

        public static UserAddressViewModel ToUserAddressViewModel(this UserAddressModel address)
        {
            // Same field mapping as each item of the list overload; IsDefault becomes true only
            // when the stored value equals true.
            return new UserAddressViewModel
            {
                AddressId = address.AddressId,
                AddressLine1 = address.AddressLine1,
                AddressLine2 = address.AddressLine2,
                AddressName = address.AddressName,
                AddresstypeType = address.AddresstypeType,
                BussinesId = address.BussinesId,
                CompanyName = address.CompanyName,
                Country = address.Country,
                DeliveryNote = address.DeliveryNote,
                FirstName = address.FirstName,
                IdentificationUser = address.IdentificationUser,
                IsDefault = address.IsDefault == true,
                LastName = address.LastName,
                Latitude = address.Latitude ?? 0.00m,
                Longitude = address.Longitude ?? 0.00m,
                Phone = address.Phone,
                PostcodeZip = address.PostcodeZip,
                StateDepartment = address.StateDepartment,
                EmailAddress = address.EmailAddress,
                TownCity = address.TownCity,
                UserId = address.UserId,
            };
        }

        public static UserAddressModel ToUserAddressModel(this UserAddressDTO address)
        {
            // Server to storage. Coordinates and IsDefault are copied as they are, with no
            // fallback. Email becomes EmailAddress, Notes becomes DeliveryNote, and Address and
            // Address2 become the two address lines.
            return new UserAddressModel
            {
                AddressId = address.AddressId,
                AddressLine1 = address.Address,
                AddressLine2 = address.Address2,
                AddressName = address.AddressName,
                AddresstypeType = address.AddressType,
                BussinesId = address.BusinessId,
                CompanyName = address.CompanyName,
                Country = address.Country,
                DeliveryNote = address.Notes,
                FirstName = address.FirstName,
                IdentificationUser = address.Identification,
                IsDefault = address.IsDefault,
                LastName = address.LastName,
                Latitude = address.Latitude,
                Longitude = address.Longitude,
                Phone = address.Phone,
                PostcodeZip = address.PostcodeZip,
                StateDepartment = address.Department,
                EmailAddress = address.Email,
                TownCity = address.City,
                UserId = address.UserId,
            };
        }
    }
}

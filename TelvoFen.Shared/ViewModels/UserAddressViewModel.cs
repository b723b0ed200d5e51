/*
 * Form model for a delivery address. Five fields are required, and changing the country,
 * state/department or city raises an event so listeners can react to each selection. The implicit
 * conversion copies the entered values into a UserAddressModel for use outside the form.
 */
using TelvoFen.Shared.Models;
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Shared.ViewModels
{
    public class UserAddressViewModel
    {
        /// <summary>
        /// Backing fields for the three properties whose setters raise events.
        /// </summary>
        private string stateDepartment;
        private string townCity;
        private string country;
        public event EventHandler<string> OnSelectedCountry;
        public event EventHandler<string> OnSelectedDepartment;
        public event EventHandler<string> OnSelectedCity;

        /// <summary>
        /// Optional text fields start empty and coordinates start at 0, while AddressName,
        /// AddressLine1, StateDepartment, TownCity and the ids stay null. Assigning Country here
        /// goes through its setter, but no handler can be attached yet, so nothing fires.
        /// </summary>
        public UserAddressViewModel()
        {
            AddressLine2 = string.Empty;
            Country = string.Empty;
            IdentificationUser = string.Empty;
            Phone = string.Empty;
            PostcodeZip = string.Empty;
            FirstName = string.Empty;
            LastName = string.Empty;
            AddresstypeType = string.Empty;
            EmailAddress = string.Empty;
            IsDefault = false;
            Latitude = 0;
            Longitude = 0;
            DeliveryNote = string.Empty;
            CompanyName = string.Empty;
        }

        [Required(ErrorMessage = "Campo requerido")]
        public string AddressName {  get; set; }
        [Required(ErrorMessage = "Campo requerido")]
        public string AddressLine1 { get; set; }
        /// <summary>
        /// Starts as an empty string, which Required rejects, so the form stays invalid until a
        /// country is chosen.
        /// </summary>
        [Required(ErrorMessage = "Campo requerido")]
        public string Country
        {
            get => country;
            // Every assignment raises OnSelectedCountry with the new value, even when it equals
            // the old one. The event fires only after the field is updated, so handlers reading
            // Country see the new value.
            set
            {
                country = value;
                this.OnSelectedCountry?.Invoke(this, value);
            }
        }
        [Required(ErrorMessage = "Campo requerido")]
        public string StateDepartment
        {
            get => stateDepartment;
            set
            {
                stateDepartment = value;
                this.OnSelectedDepartment?.Invoke(this, value);
            }
        }
        [Required(ErrorMessage = "Campo requerido")]
        public string TownCity
        {
            get => townCity;
            set
            {
                townCity = value;
                this.OnSelectedCity?.Invoke(this, value);
            }
        }
        public string AddressId { get; set; }
        public string UserId { get; set; }
        public string BussinesId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string AddressLine2 { get; set; }
        public string PostcodeZip { get; set; }
        public string Phone { get; set; }
        public string EmailAddress { get; set; }
        public string DeliveryNote { get; set; }
        public string AddresstypeType { get; set; }
        public string IdentificationUser { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Nullable, but the constructor sets 0, so an unset location reaches the model as 0 rather
        /// than null.
        /// </summary>
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public bool ShowPoup { get; set; }

        /// <summary>
        /// Copies every property except ShowPoup. Reading through the getters raises no events, and
        /// subscribers are not carried over.
        /// </summary>
        public static implicit operator UserAddressModel(UserAddressViewModel address)
        {
            return new UserAddressModel
            {
                AddressLine2 = address.AddressLine2,
                Country = address.Country,
                IdentificationUser = address.IdentificationUser,
                Phone = address.Phone,
                PostcodeZip = address.PostcodeZip,
                FirstName = address.FirstName,
                LastName = address.LastName,
                AddresstypeType = address.AddresstypeType,
                EmailAddress = address.EmailAddress,
                IsDefault = address.IsDefault,
                Latitude = address.Latitude,
                Longitude = address.Longitude,
                DeliveryNote = address.DeliveryNote,
                CompanyName = address.CompanyName,
                AddressId = address.AddressId,
                AddressLine1 = address.AddressLine1,
                AddressName = address.AddressName,
                BussinesId = address.BussinesId,
                StateDepartment = address.StateDepartment,
                TownCity = address.TownCity,
                UserId = address.UserId
            };
        }
    }
}

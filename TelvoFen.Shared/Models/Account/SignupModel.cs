/*
 * Holds the sign-up form fields with their validation rules and converts to and from the account
 * creation DTO through implicit operators. The DTO's UserName carries the first name in both
 * directions. The terms checkbox is validated with a true-to-true range, so only a checked box
 * passes. TermsAndConditons is copied by neither conversion, so after a round trip through the DTO
 * it is false.
 */
using TelvoFen.Shared.DTO;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Shared.Models.Account
{
    public class SignupModel
    {
        [Required(ErrorMessage = "Campo requerido")]
        public string FirstName { get; set; }
        [Required(ErrorMessage = "Campo requerido")]
        public string LastName { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        [MinLength(8, ErrorMessage = "Teléfono inválido")]
        public string PhoneNumber { get; set; }
        public string ContactPhoneNumber { get; set; }
        [RegularExpression(@".+@.+\..+", ErrorMessage = "Correo inválido")]
        [Required(ErrorMessage = "Campo requerido")]
        public string EmailAddress { get; set; }
        [Required(ErrorMessage = "Campo requerido")]
        public string Password { get; set; }

        [Range(typeof(bool), "true", "true", ErrorMessage = "* Debes aceptar los términos y condiciones")]
        public bool TermsAndConditons { get; set; }
        public bool SendEmailConfirmation { get; set; }
        public string BusinessId { get; set; }

        public string PrefixPhoneCode { get; set; }

        public Dictionary<string, string> CustomFields { get; set; }

        /// <summary>
        /// A null DTO throws NullReferenceException here, because its properties are read directly.
        /// </summary>
        public static implicit operator SignupModel(CreateAccountDTO user)
        {
            return new SignupModel
            {
                FirstName = user.UserName,
                LastName = user.LastName,
                PhoneNumber = user.PhoneNumber,
                EmailAddress = user.Email,
                Password = user.Password,
                BusinessId = user.BusinessId,
                ContactPhoneNumber = user.ContactPhoneNumber,
                CustomFields = user.CustomFields,
                PrefixPhoneCode = user.PrefixPhoneCode,
                SendEmailConfirmation = user.SendEmailConfirmation
            };
        }

        /// <summary>
        /// CustomFields is assigned by reference, so the DTO and the model share one dictionary.
        /// </summary>
        public static implicit operator CreateAccountDTO(SignupModel registerViewModel)
        {
            return new CreateAccountDTO()
            {
                UserName = registerViewModel.FirstName,
                LastName = registerViewModel.LastName,
                PhoneNumber = registerViewModel.PhoneNumber,
                BusinessId = registerViewModel.BusinessId,
                Email = registerViewModel.EmailAddress,
                Password = registerViewModel.Password,
                ContactPhoneNumber = registerViewModel.ContactPhoneNumber,
                CustomFields = registerViewModel.CustomFields,
                PrefixPhoneCode = registerViewModel.PrefixPhoneCode,
                SendEmailConfirmation = registerViewModel.SendEmailConfirmation
            };
        }
    }
}

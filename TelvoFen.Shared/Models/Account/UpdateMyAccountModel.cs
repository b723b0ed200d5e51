/*
 * Carries the editable profile fields. Both names and the phone are required, and a phone shorter
 * than eight characters is rejected; the image and prefix are optional.
 */
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Shared.Models.Account
{
    public class UpdateMyAccountModel
    { 
        [Required(ErrorMessage = "Campo requerido")]
        public string FirstName { get; set; }
        [Required(ErrorMessage = "Campo requerido")]
        public string LastName { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        [MinLength(8, ErrorMessage = "Teléfono inválido")]
        public string PhoneNumber { get; set; }
        public string ImageProfile { get; set; }
        public string PrefixPhoneCode { get; set; }
    }
}

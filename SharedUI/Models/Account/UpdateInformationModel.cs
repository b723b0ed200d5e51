/*
 * Form model for a user's gender code and birth date, both required by data-annotation validation.
 */
using System.ComponentModel.DataAnnotations;

namespace SharedUI.Models.Account
{
    public class UpdateInformationModel
    {
        [Required(ErrorMessage = "Campo requerido")]
        public string GenderCode { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public DateTime? DateOfBirth { get; set; }
    }
}

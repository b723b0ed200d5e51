/*
 * Validates a password change. All three fields are required, and the new and confirmation fields
 * are each compared with the other, so a mismatch shows the same message on both.
 */
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Shared.Models.Account
{
    public class UpdatePasswordModel
    {
        [Required(ErrorMessage = "Campo requerido")]
        public string CurrentPassword { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        [Compare(nameof(ConfirmPassword), ErrorMessage = "Confirme que las contraseñas sean iguales")]
        public string NewPassword { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        [Compare(nameof(NewPassword), ErrorMessage = "Confirme que las contraseñas sean iguales")]
        public string ConfirmPassword { get; set; }
    }
}

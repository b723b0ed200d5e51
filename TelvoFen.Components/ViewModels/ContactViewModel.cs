/*
 * Plain holder for a contact form's name, email, subject and message text, with no logic.
 */
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Components.ViewModels
{
    public class ContactViewModel
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
    }
}

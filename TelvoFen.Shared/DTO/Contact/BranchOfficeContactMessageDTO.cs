/*
 * Carries a visitor's contact message for one branch office of a business, with the sender's
 * details, subject, body and language.
 */
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Shared.DTO.Contact;

public class BranchOfficeContactMessageDTO
{
    public string BusinessId { get; set; }

    public string BranchOfficeId { get; set; }

    public string Email { get; set; }
    public string Name { get; set; }

    public string Subject { get; set; }

    public string Message { get; set; }

    public string Language { get; set; }
}

/*
 * Names a user and the email address that receives the confirmation message.
 */
namespace TelvoFen.Shared.DTO.Account;
public class SendEmailConfirmationDTO
{
    public string Id { get; set; }
    public string Email { get; set; }
}

/*
 * A password reset by e-mail verification code.
 */
namespace TelvoFen.Shared.DTO;

public class RecoverPasswordDTO
{
    public string UserEmail { get; set; }
    public string NewPassword { get; set; }
    public string VerificationCode { get; set; }
    public string Language { get; set; }
    public string BusinessId { get; set; }
}

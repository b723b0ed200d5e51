/*
 * A password reset for a known user id (the link in the recovery e-mail).
 */
namespace TelvoFen.Shared.DTO;

public class RecoverPasswordByUserIdDTO
{
    public string UserId { get; set; }
    public string NewPassword { get; set; }
    public string VerificationCode { get; set; }
    public string Language { get; set; }
}

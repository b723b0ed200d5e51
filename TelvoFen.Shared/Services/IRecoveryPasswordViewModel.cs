/*
 * Holds user id, verification code and new password for recovery by user id, plus read-only
 * business and language.
 */
namespace TelvoFen.Shared.Services;

public interface IRecoveryPasswordViewModel
{
    string BusinessId { get; }

    string Language { get; }
    string NewPassword { get; set; }
    string UserId { get; set; }
    string VerificationCode { get; set; }

    Task<bool> RecoverPasswordByUserId();
}

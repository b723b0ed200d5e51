/*
 * Holds email, verification code and new password alongside read-only business and language
 * values, with separate calls to send a code and recover.
 */
namespace TelvoFen.Shared.Services;

public interface IForgotPasswordViewModel
{
    string BusinessId { get; }

    string Language { get; }
    string NewPassword { get; set; }
    string UserEmail { get; set; }
    string VerificationCode { get; set; }

    Task<bool> RecoverPassword();

    Task<bool> SendRecoveryCode();
}

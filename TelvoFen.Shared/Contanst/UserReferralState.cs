/*
 * Lists the status codes a referral moves through. It starts with the invitation being sent.
 * Benefits are then granted to the referred user and the referrer, then released to all. The
 * referral ends as completed, expired or cancelled.
 */
namespace TelvoFen.Shared.Contanst;

/// <summary>
/// Codes are plain strings compared by value, so stored records must match each constant's exact
/// spelling and case.
/// </summary>
public class UserReferralState
{
    /// <summary>
    /// Código de estado que indica que el referido fue invitado; es el estado inicial.
    /// </summary>
    public const string ReferralInvitationSent = "REFERRAL_INVITATION_SENT";
    /// <summary>
    /// Código de estado que indica que el beneficio de referido fue entregado, pero se encuentra bloqueado temporalmente.
    /// </summary>
    public const string ReferredUserBenefitGranted = "REFERRED_USER_BENEFIT_GRANTED";
    /// <summary>
    /// Status code for the referred user's benefit in its locked state.
    /// </summary>
    public const string ReferredUserBenefitLocked = "REFERRED_USER_BENEFIT_LOCKED";
    /// <summary>
    /// Código de estado que indica que el beneficio de referidor fue entregado, pero se encuentra bloqueado temporalmente.
    /// </summary>
    public const string ReferrerUserBenefitGranted = "REEFERRER_USER_BENEFIT_GRANTED";
    /// <summary>
    /// Código de estado que indica que todos los beneficios fueron liberados y se encuentran disponibles.
    /// </summary>
    public const string AllUsersBenefitGranted = "ALL_USERS_BENEFIT_GRANTED";
    /// <summary>
    /// Código de estado que indica que tanto el referido como el referidor disponen de fondos y que el proceso ha concluido.
    /// </summary>
    public const string Completed = "COMPLETED";
    /// <summary>
    /// Código de estado que indica que el mensaje de WhatsApp fue enviado y que el código de referido ha expirado.
    /// </summary>
    public const string Expired = "EXPIRED";
    /// <summary>
    /// Código de estado que indica que el código de referido fue cancelado en caso de que el referidor haya cerrado su cuenta previa a la activación de referidos. 
    /// </summary>
    public const string Cancelled = "CANCELLED";
}

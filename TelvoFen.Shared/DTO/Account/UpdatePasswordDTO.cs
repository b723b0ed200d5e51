/*
 * Carries a user's current and new password for a password change.
 */
namespace TelvoFen.Shared.DTO.Account;

public class UpdatePasswordDTO
{
    public string UserId { get; set; }
    public string OldPassword { get; set; }
    public string NewPassword { get; set; }
}

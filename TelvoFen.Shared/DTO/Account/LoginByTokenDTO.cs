/*
 * Carries a user id and an access token for signing in within a business and application type.
 */
namespace TelvoFen.Shared.DTO.Account;

public class LoginByTokenDTO
{
    public string BusinessId { get; set; }
    public string ApplicationType { get; set; }
    public string UserId { get; set; }
    public string AccessToken { get; set; }
}

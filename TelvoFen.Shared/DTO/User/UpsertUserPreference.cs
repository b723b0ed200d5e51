/*
 * Saves one named preference of a user.
 */
namespace TelvoFen.Shared.DTO.User;

public class UpsertUserPreference
{
    public string BusinessId { get; set; }
    public string UserId { get; set; }
    public string PreferenceName { get; set; }
    public string PreferenceValue { get; set; }
}

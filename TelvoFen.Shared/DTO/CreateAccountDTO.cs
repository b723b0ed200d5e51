/*
 * The sign-up request sent to the API.
 */
namespace TelvoFen.Shared.DTO;

public class CreateAccountDTO
{
    public string UserName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string Password { get; set; }
    /// <summary>
    /// The account keeps two phone numbers, and the dialling prefix is kept apart from them, as it
    /// is in UserAccountDTO.
    /// </summary>
    public string PhoneNumber { get; set; }
    public string ContactPhoneNumber { get; set; }
    public string PrefixPhoneCode { get; set; }
    public string BusinessId { get; set; }
    public string Language { get; set; }
    public string LocalOrderId { get; set; }
    public bool SendEmailConfirmation { get; set; }
    /// <summary>
    /// Extra sign-up fields as name-value pairs; UserAccountDTO returns them in a dictionary of the
    /// same shape.
    /// </summary>
    public Dictionary<string, string> CustomFields { get; set; }
}

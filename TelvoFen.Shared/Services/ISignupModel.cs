using TelvoFen.Shared.DTO;
using System.Threading.Tasks;

namespace TelvoFen.Shared.Services;

/// <summary>
///   Interface for the signup model.
/// </summary>
public interface ISignupModel
{
    /// <summary>
    /// Gets the business identifier.
    /// </summary>
    /// <value>
    /// The business identifier.
    /// </value>
    string BusinessId { get; set; }
    string ContactPhoneNumber { get; set; }

    /// <summary>
    /// Gets and sets the custom fields.
    /// </summary>
    /// <value>
    /// The custom fields.
    /// </value>
    Dictionary<string, string> CustomFields { get; set; }
    string EmailAddress { get; set; }
    string FirstName { get; set; }
    string LastName { get; set; }
    string Password { get; set; }
    string PhoneNumber { get; set; }
    string PrefixPhoneCode { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the email confirmation is sent.
    /// </summary>
    bool SendEmailConfirmation { get; set; }

    bool TermsAndConditons { get; set; }

    /// <summary>
    /// Signs up the user.
    /// </summary>
    /// <returns></returns>
    Task<bool> RegisterUser(CreateAccountDTO model);
}

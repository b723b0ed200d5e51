/*
 * Collects registration data, including custom fields and a local order id, and exposes a success
 * flag beside the registration call.
 */
using System.Net.Http;

namespace TelvoFen.Shared.Services;

public interface IRegisterViewModel
{
    string BusinessId { get; }
    string EmailAddress { get; set; }
    string FirstName { get; set; }
    string Language { get; set; }
    string LastName { get; set; }
    string LocalOrderId { get; set; }
    string Password { get; set; }
    string PhoneNumber { get; set; }
    string Identification { get; set; }
    string PrefixPhoneCode { get; set; }
    bool RegisterWasSuccesful { get; set; }
    Dictionary<string, string> CustomFields { get; set; }

    /// <summary>
    /// Returns two separate flags, Success and Exists, so the result carries more than a single
    /// pass or fail.
    /// </summary>
    Task<(bool Success, bool Exists)> RegisterUser();
}

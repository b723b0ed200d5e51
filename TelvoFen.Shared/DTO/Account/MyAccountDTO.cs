/*
 * Holds a user's editable profile and converts implicitly to UserAccountDTO wherever that type is
 * expected.
 */
namespace TelvoFen.Shared.DTO.Account;

public class MyAccountDTO
{
    public string UserId { get; set; }
    public string Name { get; set; }
    public string LastName { get; set; }
    public string Phone { get; set; }
    public string PrefixPhoneCode { get; set; }
    public string GenderCode { get; set; }
    public string DateOfBirth { get; set; }
    public bool IsPasswordPredefined { get; set; }

    /// <summary>
    /// Copies only five values: Name becomes UserName, Phone becomes PhoneNumber, and LastName,
    /// PrefixPhoneCode and UserId map to Id. Gender, date of birth and the predefined-password flag
    /// are dropped. A null argument throws NullReferenceException, because its fields are read
    /// directly.
    /// </summary>
    public static implicit operator UserAccountDTO(MyAccountDTO userAccount)
    {
        return new UserAccountDTO
        {
            LastName = userAccount.LastName,
            UserName = userAccount.Name,
            PrefixPhoneCode = userAccount.PrefixPhoneCode,
            PhoneNumber = userAccount.Phone,
            Id = userAccount.UserId
        };
    }
}

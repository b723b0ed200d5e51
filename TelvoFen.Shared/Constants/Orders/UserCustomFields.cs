/*
 * Names of user custom fields for contact phone and calling code, profile image, date of birth,
 * gender and phone whitelist status.
 */
namespace TelvoFen.Shared.Constants.Orders;
public class UserCustomFields
{
    public const string CallingCodeContactPhone = "CallingCode-ContactPhone";
    public const string ContactPhone = "Contact-Phone";
    public const string ImageProfile = "Imágen de usuario";
    public const string DateOfBirth = "DateOfBirth";
    public const string Gender = "Gender";
    public const string UserPhoneInWhiteList = "UserPhoneInWhiteList";
    public UserCustomFields() { }
}

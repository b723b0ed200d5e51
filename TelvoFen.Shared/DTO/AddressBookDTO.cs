/*
 * Address book entry in which every field is nullable. Its names differ from UserAddressDTO
 * (UserName, AddressLine1, ZipCode, Email), so it must be copied field by field before use with
 * the address mappers.
 */
namespace TelvoFen.Shared.DTO
{
    public class AddressBookDTO
    {
        public string? AddressId { get; set; }
        public string? UserName { get; set; }
        public string? LastName { get; set; }
        public string? CompanyName { get; set; }
        public string? AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public string? Email { get; set; }
        public string? Country { get; set; }
        public string? Department { get; set; }
        public string? City { get; set; }
        public string? ZipCode { get; set; }
        public string? Phone { get; set; }
        public string? AddressType { get; set; }
    }
}

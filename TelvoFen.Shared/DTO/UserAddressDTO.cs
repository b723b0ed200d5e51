/*
 * An address-book entry as the API sends and receives it.
 */
namespace TelvoFen.Shared.DTO;

public class UserAddressDTO
{
    public string AddressId { get; set; }
    public string UserId { get; set; }
    public string BusinessId { get; set; }
    public string AddressName { get; set; }
    public string AddressType { get; set; }
    /// <summary>
    /// Two free-text address lines, followed by city, department and country, all plain strings.
    /// </summary>
    public string Address { get; set; }
    public string Address2 { get; set; }
    public string City { get; set; }
    public string Department { get; set; }
    public string Country { get; set; }
    public string CompanyName { get; set; }
    public string Email { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Identification { get; set; }
    public string Notes { get; set; }
    public string Phone { get; set; }
    public string PostcodeZip { get; set; }
    public bool IsDefault { get; set; }
    /// <summary>
    /// The coordinates are decimal, as in CheckoutAdditionalPropertiesDTO, while
    /// GooglePlaceDetailModel gives Lat and Lng as double, so a place found there must be converted
    /// before it is stored here.
    /// </summary>
    public decimal Latitude { get; set; }
    public decimal Longitude { get; set; }
}

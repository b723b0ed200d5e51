/*
 * Links a business to one gender option by its code and display name.
 */
namespace TelvoFen.Shared.DTO.Business;

public class BusinessGenderModel
{
    public string BusinessId { get; set; }
    public string GenderCode { get; set; }
    public string GenderName { get; set; }
}

/*
 * Asks whether a branch office can serve a service type on a date given as text. The
 * SkipHoursInAdvance flag starts false.
 */
namespace TelvoFen.Shared.DTO.BranchOffices;

public class ValidateAvailabilityDTO
{
    public string BusinessId { get; set; }
    public string Date { get; set; }
    public string BranchOfficeId { get; set; }
    public string ServiceType { get; set; }
    public bool SkipHoursInAdvance { get; set; } = false;
}

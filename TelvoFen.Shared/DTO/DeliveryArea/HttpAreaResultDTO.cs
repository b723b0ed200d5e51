/*
 * Whether an address lies in a delivery area, and the branch office that serves it.
 */
using TelvoFen.Shared.Models.BranchOffice;

namespace TelvoFen.Shared.DTO.DeliveryArea;

public class HttpAreaResultDTO
{
    public bool Success { get; set; }
    public BranchOfficeModel BranchOffice { get; set; }
}

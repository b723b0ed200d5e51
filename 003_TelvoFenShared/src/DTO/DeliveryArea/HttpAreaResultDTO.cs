/*
 * Whether an address lies in a delivery area, and the branch office that serves it.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.DTO.DeliveryArea;

public class HttpAreaResultDTO
{
    public bool Success { get; set; }
    public BranchOfficeModel BranchOffice { get; set; }
}

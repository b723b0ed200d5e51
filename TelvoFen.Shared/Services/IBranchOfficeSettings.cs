/*
 * Declares shared settings for the current service type, branch office and user address, with two
 * read-only flags and two change events paired with two parameterless methods.
 */
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Services;

public interface IBranchOfficeSettings
{
    string ServiceType { get; set; }
    bool ActiveServiceAndHasBranchOffice { get; }
    bool IsPickup { get; }
    TelvoFen.Shared.Models.BranchOffice.BranchOfficeModel BranchOffice { get; set; }
    UserAddressModel UserAddress { get; set; }

    event EventHandler OnBranchOfficeChanged;
    event EventHandler OnServiceTypeChanged;
    void BranchOfficeChanged();
    void ServiceChanged();
}

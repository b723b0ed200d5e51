/*
 * Declares branch office listing, saving of the chosen office, address and service type, address
 * checks, opening hours and date availability checks.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Models.BranchOffice;

namespace TelvoFen.Shared.Feed;

public interface IBranchOfficeFeed
{
    Task<List<BranchOfficeModel>> GetBranchOffices();
    Task<bool> SetServiceAndBranchOffice();
    void SaveSelectedBranchOffice(BranchOfficeModel branchOffice);
    void SaveSelectedAddress(UserAddressModel userAddress);
    void SaveServiceType(string serviceType);
    /// <summary>
    /// Returns a validity flag paired with a branch office; saveAddress defaults to true when
    /// omitted.
    /// </summary>
    Task<(bool valid, BranchOfficeModel branchOffice)> AvailableAddress(UserAddressModel address, bool saveAddress = true);
    Task<List<BranchOfficeHourModel>> GetOpeningHours();
    /// <summary>
    /// skipHoursInAdvance defaults to false when omitted.
    /// </summary>
    Task<HttpResult> ValidateAvailability(DateTime date, bool skipHoursInAdvance = false);
}

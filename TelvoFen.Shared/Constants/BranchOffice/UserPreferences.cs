/*
 * Preference keys for the user's chosen branch office and the last one saved.
 */
namespace TelvoFen.Shared.Constants.BranchOffice;

public class UserPreferences
{
    public const string BrandOfficeIdName = "BRANCHOFFICE-ID";
    public const string LastSavedBrandOffice = "LASTSAVEDBRANDOFFICE";
}

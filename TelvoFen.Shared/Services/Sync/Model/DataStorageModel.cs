/*
 * Names of data kept in local storage under their own name.
 */
namespace TelvoFen.Shared.Services.Sync.Model
{
    public enum DataStorageModel
    {
        LatestRateApproved,
        VariableReviews
    }
}

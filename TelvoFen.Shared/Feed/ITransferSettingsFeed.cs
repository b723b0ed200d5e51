using TelvoFen.Shared.Models.BankAccount;

namespace TelvoFen.Shared.Feed;

public interface ITransferSettingsFeed
{
    /// <summary>
    /// Gets transfer type settings.
    /// </summary>
    Task<TransferTypeSettings> GetTransferSettings();
}

/*
 * Fetches the current user's wallet data from a remote API through the injected ISync service.
 * Each method builds a DataModel whose URI combines the business id and user id, marks it as an
 * online-only request, awaits ISync.Get and returns the unwrapped Result. The ids are read from
 * the injected user and business objects on every call rather than stored in the constructor.
 */
using TelvoFen.Shared.Services;
using TelvoFen.Shared.Services.Sync;
using TelvoFen.Shared.Services.Sync.Model;
using TelvoFen.Shared.ViewModels;
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Wallet;

namespace TelvoFen.Utils.Data.Feed
{
    public class WalletFeed : IWalletFeed
    {
        IInfoUser _infoUser;
        ISync _dataSync;
        IBusinessSettings _businessSettings;
        public WalletFeed(ISync dataSync, IInfoUser infoUser, IBusinessSettings businessSettings)
        {
            _infoUser = infoUser;
            _dataSync = dataSync;
            _businessSettings = businessSettings;
        }
        public async Task<HttpResult> SetCodeRedeemUser(string code)
        {
            // The code is URL-escaped so that a slash or space in it cannot split the path, and a
            // null code becomes an empty last segment. The Add request type is used here, while
            // the two reads below use Get.
            var m = await _dataSync.Get<HttpResult>(new DataModel<HttpResult>()
            {
                Uri = $"api/Wallet/SetCodeRedeemUser/{_businessSettings.BusinessId}/{_infoUser.Id}/{System.Uri.EscapeDataString(code ?? string.Empty)}",
                RequestType = RequestTypes.Add,
                SourceType = SourceType.Online
            });
            return m.Result;
        }

        public async Task<WalletModel> GetBalance()
        {
            var m = await _dataSync.Get<WalletModel>(new DataModel<WalletModel>()
            {
                Uri = $"api/Wallet/Balance/{_infoUser.Id}/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Online,
            });
            return m.Result;
        }

        public async Task<List<WalletTransactionLogModel>> GetTransactionLogs()
        {
            var m = await _dataSync.Get<List<WalletTransactionLogModel>>(new DataModel<List<WalletTransactionLogModel>>()
            {
                Uri = $"api/Wallet/TransactionLogs/{_infoUser.Id}/{_businessSettings.BusinessId}",
                RequestType = RequestTypes.Get,
                SourceType = SourceType.Online
            });
            return m.Result;
        }
    }
}

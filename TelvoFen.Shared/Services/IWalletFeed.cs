/*
 * Wallet feed contract with three async calls: read the balance, submit a code through
 * SetCodeRedeemUser for an HttpResult, and list transaction logs.
 */
using TelvoFen.Shared.DTO;
using TelvoFen.Shared.DTO.Wallet;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TelvoFen.Shared.Services
{
    public interface IWalletFeed
    {

        public Task<WalletModel> GetBalance();

        public Task<HttpResult> SetCodeRedeemUser(string code);
        public Task<List<WalletTransactionLogModel>> GetTransactionLogs();
    }
}

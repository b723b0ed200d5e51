/*
 * One movement of the user's wallet.
 */
namespace TelvoFen.Shared.DTO.Wallet;

public class WalletTransactionLogModel
{
}

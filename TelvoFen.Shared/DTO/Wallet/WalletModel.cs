/*
 * The user's wallet and its balance.
 */
namespace TelvoFen.Shared.DTO.Wallet;

public class WalletModel
{
    public string WalletId { get; set; }
    public decimal Balance { get; set; }
}

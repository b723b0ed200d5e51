/*
 * Holds a transfer verification string together with the list of available transfer types.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Models.BankAccount
{
    public class TransferTypeSettings
    {
        public string TransferVerification { get; set; }
        public List<TransferTypes> TransferTypes { get; set; }
    }
}

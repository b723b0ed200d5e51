/*
 * Logs one points movement for a user account, with the points, a balance, the date, a source and
 * a source code.
 */
namespace TelvoFen.Shared.Models
{
    public class PointsTransactionModel
    {
        public string TransactionId { get; set; }
        public string UserAccountId { get; set; }
        public int Points { get; set; }
        public DateTime Date { get; set; }
        public int Balance { get; set; }
        public string Source { get; set; }
        public string BusinessId { get; set; }
        public string SourceCode { get; set; }
    }
}

/*
 * Describes a transfer option with an id, a description, and a verification label and value.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class TransferData
    {
        public string Id { get; set; }
        public string Description { get; set; }
        public string TransferVerification { get; set; }
        public string TransferVerificationValue { get; set; }
    }
}

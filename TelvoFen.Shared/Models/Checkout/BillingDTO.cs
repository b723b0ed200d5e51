/*
 * Holds the billing card details of a payment: card type, expiry month and year, masked number,
 * owner name, and the cardholder's bank, address, phone and identification.
 */
namespace TelvoFen.Shared.Models.Checkout
{
    public class BillingDTO
    {
        public string TypeCard { get; set; }
        public string ExpMont { get; set; }
        public string ExpYear { get; set; }
        public string NumberCardMasked { get; set; }
        public string NameOwnerCard { get; set; }
        public string BankCardName { get; set; }
        public string AddressBankUser { get; set; }
        public string PhoneBankUser { get; set; }
        public string IdentificationBankUser { get; set; }
    }
}

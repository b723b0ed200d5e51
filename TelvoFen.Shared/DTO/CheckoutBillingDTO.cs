/*
 * The card and card holder a checkout is paid with.
 */
namespace TelvoFen.Shared.DTO;

public class CheckoutBillingDTO
{
    public string TypeCard { get; set; }
    /// <summary>
    /// The card number is text. ClearCreditcardNumber keeps only its digits and '*', MaskCreditCard
    /// hides all but the last four, and GetCreditCardType reads the brand from its first digits.
    /// </summary>
    public string NumberCard { get; set; }
    /// <summary>
    /// Expiry month and year are kept as text, not numbers.
    /// </summary>
    public string ExpMont { get; set; }
    public string ExpYear { get; set; }
    public string SecurityCode { get; set; }
    public string BankCardName { get; set; }
    public string NameOwnerCard { get; set; }
    public string UserNameOwnerCard { get; set; }
    public string UserLastNameOwnerCard { get; set; }
    public string IdentificationBankUser { get; set; }
    public string MemberSince { get; set; }
    public string AddressBankUser { get; set; }
    public string PhoneBankUser { get; set; }
}

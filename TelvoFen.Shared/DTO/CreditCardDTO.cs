/*
 * Card payment form data: cardholder and billing address, card type and id, owner ids, a save
 * flag, and a nested CreditCardData with number, expiry month and year, and CVV. SaveCreditCard
 * starts false.
 */
namespace TelvoFen.Shared.DTO
{
    /// <summary>
    /// CreditCardDTO Exits because OnlineCreditCard model cannot be used
    /// In the components a problem due to datetime objects 
    /// So this is a clon without any datetime properties
    /// </summary>
    public class CreditCardDTO
    {
        /// <summary>
        /// Every non-nullable string starts empty and CreditCard starts as a new CreditCardData, so
        /// a fresh DTO binds to a form without null checks. EmailAddress and AddressLine2 stay
        /// null.
        /// </summary>
        public CreditCardDTO()
        {
            CreditCard = new CreditCardData();
            IssuingBank = string.Empty;
            IdentificationUser = string.Empty;
            DeliveryNote = string.Empty;
            Phone = string.Empty;
            PostcodeZip = string.Empty;
            TownCity = string.Empty;
            StateDepartment = string.Empty;
            ValidFrom_MemberSince = string.Empty;
            Country = string.Empty;
            AddressLine1 = string.Empty;
            CompanyName = string.Empty;
            NameOnCard = string.Empty;
            CreditCardType = string.Empty;
            CreditCardId = string.Empty;
            UserId = string.Empty;
            BusinessId = string.Empty;
        }

        public string IssuingBank { get; set; }
        public string IdentificationUser { get; set; }
        public string DeliveryNote { get; set; }
        public string? EmailAddress { get; set; }
        public string Phone { get; set; }
        public string PostcodeZip { get; set; }
        public string TownCity { get; set; }
        public string StateDepartment { get; set; }
        public string ValidFrom_MemberSince { get; set; }
        public string Country { get; set; }
        public string AddressLine1 { get; set; }
        public string? AddressLine2 { get; set; }
        public string CompanyName { get; set; }
        public string NameOnCard { get; set; }
        public string CreditCardType { get; set; }
        public string CreditCardId { get; set; }
        public string UserId { get; set; }
        public string BusinessId { get; set; }
        public CreditCardData CreditCard { get; set; }
        public bool SaveCreditCard { get; set; }
    }

    /// <summary>
    /// There is no constructor here, so CCExpMonth, CCExpYear and CCCVV are null until set despite
    /// their non-nullable types. Expiry month and year are separate strings, and no format is
    /// enforced.
    /// </summary>
    public class CreditCardData
    {
        public string? CCNumber { get; set; }
        public string CCExpMonth { get; set; }
        public string CCExpYear { get; set; }
        public string CCCVV { get; set; }
    }
}

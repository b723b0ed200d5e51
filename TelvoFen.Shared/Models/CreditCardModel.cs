/*
 * Carries a payment card's billing and owner details together with the card data, and derives two
 * display values from them: an icon class for the card brand and whether the card counts as
 * expired.
 */
namespace TelvoFen.Shared.Models
{
    public class CreditCardModel
    {
        public string IssuingBank { get; set; }
        public string IdentificationUser { get; set; }

        public string DeliveryNote { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public string PostcodeZip { get; set; }
        public string TownCity { get; set; }

        public string StateDepartment { get; set; }


        public string ValidFrom_MemberSince { get; set; }
        public string Country { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string CompanyName { get; set; }
        public string NameOnCard { get; set; }
        public string CreditCardType { get; set; }
        public string CreditCardId { get; set; }
        public string UserId { get; set; }
        public string BusinessId { get; set; }
        public string ExpirationDate { get; set; }
        public CreditCardData CreditCard { get; set; }

        public string CreditCardTypeImage
        {
            get
            {
                // Matching is on the lowercased type, so "MasterCard" and "Master Card" both give
                // the mastercard icon; a null or unknown type gets the generic card icon.
                switch (CreditCardType?.ToLower())
                {
                    case "visa":
                        return "fab fa-cc-visa";
                    case "diners club":
                        return "fab fa-cc-diners-club";
                    case "discover":
                        return "fab fa-cc-discover";
                    case "jcb":
                        return "fab fa-cc-jcb";
                    case "american express":
                    case "americanexpress":
                        return "fab fa-cc-amex";
                    case "master card":
                    case "mastercard":
                        return "fab fa-cc-mastercard";
                    default:
                        return "far fa-credit-card";
                }
            }
        }

        public bool HasExpired
        {
            get
            {
                // The date must be exactly yyyy-MM-dd; if parsing fails, oDate stays
                // DateTime.MinValue (year 1), so the card reads as expired.
                DateTime.TryParseExact(ExpirationDate, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.NoCurrentDateDefault, out DateTime oDate);

                // Only year and month count. A later year is valid and an earlier year is expired.
                // Within the current year, the card is expired only once the current month is past
                // its month; the day is ignored.
                return oDate.Year >= DateTime.Now.Year ? oDate.Year == DateTime.Now.Year && oDate.Month < DateTime.Now.Month : true;
            }
        }
        public bool SaveCreditCard { get; set; }
    }

    public class CreditCardData
    {
        public string CCNumber { get; set; }
        public string CCExpMonth { get; set; }
        public string CCExpYear { get; set; }
        public string CCCVV { get; set; }
    }

}

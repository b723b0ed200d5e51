/*
 * Holds a payment form: billing and contact fields checked by DataAnnotations, plus a nested
 * CreditCardDataVieModel whose setters normalise the card number and security code as they are
 * assigned. ValidateComplexType lets an object-graph DataAnnotations validator check the nested
 * card fields as well as the outer ones. The read-only properties derive display values from the
 * card: an icon class from the brand, a masked number, and whether the number differs from
 * CreditCardIdToEdit.
 */
using TelvoFen.Shared.Extensions;
using System.ComponentModel.DataAnnotations;

namespace TelvoFen.Shared.ViewModels
{
    public class CreditCardViewModel
    {
        /// <summary>
        /// Empty strings avoid null references in bindings, but [Required] rejects empty strings by
        /// default, so fields such as Phone still fail validation until filled. EmailAddress,
        /// AddressLine2, CreditCardType, CreditCardId and CreditCardIdToEdit are left null.
        /// </summary>
        public CreditCardViewModel()
        {
            CreditCard = new();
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
            UserId = string.Empty;
            BusinessId = string.Empty;
        }

        [Required(ErrorMessage = "Campo requerido")]
        public string IssuingBank { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string AddressLine1 { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string NameOnCard { get; set; }

        public string IdentificationUser { get; set; }

        public string DeliveryNote { get; set; }

        public string EmailAddress { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string Phone { get; set; }

        public string PostcodeZip { get; set; }

        public string TownCity { get; set; }

        public string StateDepartment { get; set; }

        public string ValidFrom_MemberSince { get; set; }

        public string Country { get; set; }

        public string AddressLine2 { get; set; }

        public string CompanyName { get; set; }

        public string CreditCardType { get; set; }

        public string CreditCardId { get; set; }

        public string UserId { get; set; }

        public string BusinessId { get; set; }

        [ValidateComplexType]
        public CreditCardDataVieModel CreditCard { get; set; }

        public string CreditCardIdToEdit { get; set; }

        public string CreditCardTypeImage
        {
            get
            {
                // The brand is lowercased first, so "VISA" and "Visa" both give "fab fa-cc-visa".
                // American Express and MasterCard are accepted with and without a space. A null or
                // unlisted brand falls back to the generic card icon.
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

        public bool CreditCardIdHasChanged
        {
            get
            {
                // Compares against the cleared and masked current number. An untouched card
                // therefore reads as unchanged only if CreditCardIdToEdit holds that same masked
                // form. When CreditCard or CCNumber is null the right side is null, so the result
                // is true unless CreditCardIdToEdit is also null.
                return CreditCardIdToEdit != CreditCard?.CCNumber?.ClearCreditcardNumber().MaskCreditCard();
            }
        }

        public bool ShowPoup { get; set; }

        public bool SaveCreditCard { get; set; }

        public string CreditCardMasked
        {
            get
            {
                // CreditCard itself is not null-checked, so it must stay non-null, as the
                // constructor leaves it. A null CCNumber gives null.
                return CreditCard.CCNumber?
                    .ClearCreditcardNumber()?
                    .MaskCreditCard();
            }
        }
    }

    public class CreditCardDataVieModel
    {
        private string cCNumber;

        private string cCCVV;

        /// <summary>
        /// The setter stores the cleared form, so the getter and these validation rules see the
        /// normalised value, not the raw input. RegularExpressionAttribute needs the whole value to
        /// match, so only digits and '*' are allowed, with a length of 7 to 19.
        /// </summary>
        [Required(ErrorMessage = "Campo requerido")]
        [StringLength(19, MinimumLength = 7, ErrorMessage = "Número de tarjeta inválido")]
        [RegularExpression(@"([0-9*]+)", ErrorMessage = "Número de tarjeta inválido")]
        public string CCNumber
        {
            get => cCNumber;
            set => cCNumber = value != null ? value.ClearCreditcardNumber() : null;
        }

        [Required(ErrorMessage = "Campo requerido")]
        public string CCExpMonth { get; set; }

        [Required(ErrorMessage = "Campo requerido")]
        public string CCExpYear { get; set; }

        /// <summary>
        /// The stored value is the input passed through ExtractNumbers, and null stays null. It
        /// must then be 3 to 6 characters, all digits.
        /// </summary>
        [Required(ErrorMessage = "Campo requerido")]
        [StringLength(6, MinimumLength = 3, ErrorMessage = "Código de seguridad inválido")]
        [RegularExpression(@"([0-9]+)", ErrorMessage = "Código de seguridad inválido")]
        public string CCCVV
        {
            get => cCCVV;
            set => cCCVV = value != null ? value.ExtractNumbers() : null;
        }
    }
}

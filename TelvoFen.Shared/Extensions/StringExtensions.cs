/*
 * Text helpers used across the app: image addresses, friendly URL segments, credit card numbers
 * (clean, mask, brand), digits only, plain text of HTML and one part of a split text.
 */
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using TelvoFen.Shared.Constant;
using TelvoFen.Shared.Constants;

namespace TelvoFen.Shared.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The address of an image resource: an absolute or rooted address stays as it is, a bare
        /// resource name is taken from the CDN. An empty value stays empty, so the image component
        /// shows its own placeholder.
        /// </summary>
        public static string GetUrlImage(this string resourceLink)
        {
            if (string.IsNullOrEmpty(resourceLink?.Trim()))
                return resourceLink;

            if (resourceLink.StartsWith("/") || resourceLink.StartsWith("data:", StringComparison.OrdinalIgnoreCase)
                || Uri.IsWellFormedUriString(resourceLink, UriKind.Absolute))
                return resourceLink;

            return AppConfigurations.UrlCDN + resourceLink;
        }

        /// <summary>
        /// A name made fit for a URL segment: lower case, without accents, words joined by '-'
        /// ("Café Orgánico 1/2 lb" gives "cafe-organico-1-2-lb").
        /// </summary>
        public static string FriendlyQueryString(this string text)
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            var builder = new StringBuilder();
            foreach (char c in text.Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark)
                    continue;

                builder.Append(char.IsLetterOrDigit(c) ? char.ToLowerInvariant(c) : '-');
            }

            return Regex.Replace(builder.ToString(), "-{2,}", "-").Trim('-');
        }

        /// <summary>
        /// A card number without spaces, dashes or other separators; the digits and the '*' of a
        /// masked number are kept.
        /// </summary>
        public static string ClearCreditcardNumber(this string creditCardNumber)
        {
            if (creditCardNumber == null)
                return null;

            return new string(creditCardNumber.Where(c => char.IsDigit(c) || c == '*').ToArray());
        }

        /// <summary>
        /// A card number with every character but the last four replaced by '*'.
        /// </summary>
        public static string MaskCreditCard(this string creditCardNumber)
        {
            if (creditCardNumber == null || creditCardNumber.Length <= 4)
                return creditCardNumber;

            return new string('*', creditCardNumber.Length - 4) + creditCardNumber[^4..];
        }

        /// <summary>
        /// The card brand (one of CreditCardTypes) told by the first digits of the number; empty
        /// when no brand matches.
        /// </summary>
        public static string GetCreditCardType(this string creditCardNumber)
        {
            string number = creditCardNumber.ExtractNumbers();

            if (Regex.IsMatch(number, "^4"))
                return CreditCardTypes.Visa;
            if (Regex.IsMatch(number, "^(5[1-5]|222[1-9]|22[3-9]|2[3-6]|27[01]|2720)"))
                return CreditCardTypes.Mastercard;
            if (Regex.IsMatch(number, "^3[47]"))
                return CreditCardTypes.AmericanExpress;
            if (Regex.IsMatch(number, "^(6011|65|64[4-9])"))
                return CreditCardTypes.Discover;
            if (Regex.IsMatch(number, "^35(2[89]|[3-8])"))
                return CreditCardTypes.JCB;
            if (Regex.IsMatch(number, "^3(0[0-5]|[68])"))
                return CreditCardTypes.DinersClub;

            return string.Empty;
        }

        /// <summary>
        /// The digits of a text, in order.
        /// </summary>
        public static string ExtractNumbers(this string text)
        {
            if (text == null)
                return string.Empty;

            return new string(text.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// The plain text of an HTML fragment: tags removed, entities decoded, white space
        /// collapsed.
        /// </summary>
        public static string ExtractTextFromHtml(this string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;

            string text = Regex.Replace(html, "<[^>]*>", " ");
            text = WebUtility.HtmlDecode(text);

            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        /// <summary>
        /// The part at the given index of a text split by the separator, or empty when there is no
        /// such part ("1234|Delivered".SplitOrEmpty('|', 1) gives "Delivered").
        /// </summary>
        public static string SplitOrEmpty(this string text, char separator, int index)
        {
            var parts = text?.Split(separator);

            if (parts == null || index < 0 || index >= parts.Length)
                return string.Empty;

            return parts[index];
        }
    }
}

/*
 * Custom .NET numeric format strings whose group and decimal separators follow the culture used
 * for formatting.
 */
namespace TelvoFen.Components.Constants
{
    public class NumberFormats
    {
        /// <summary>
        /// In an invariant culture, 1234.5 gives 1,234.5, 1234 gives 1,234 and 0.456 rounds to
        /// 0.46.
        /// </summary>
        public const string PriceFormats = "#,##0.##";
        /// <summary>
        /// Always shows two decimals, so 1234.5 gives 1,234.50.
        /// </summary>
        public const string OrderDetailFormats = "#,##0.00";
    }
}

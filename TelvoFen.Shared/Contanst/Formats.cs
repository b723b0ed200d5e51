/*
 * Number format strings. Money shows thousands grouping and two decimals, so 1234.5 becomes
 * "1,234.50" under the invariant culture. Quantity shows grouped whole numbers.
 */
namespace TelvoFen.Shared.Contanst
{
    public class Formats
    {
        public const string Money = "#,##0.00";
        public const string Quantity = "#,##0";
    }
}

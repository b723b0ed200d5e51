/*
 * Currency codes taken from enum member names, so NIO returns "NIO" and USD returns "USD".
 */
namespace TelvoFen.Shared.Constants.Orders;
public class Currencies
{
    public enum EnumCurrencies
    {
        NIO,
        USD
    };

    public static string NIO => EnumCurrencies.NIO.ToString();
    public static string USD => EnumCurrencies.USD.ToString();
}

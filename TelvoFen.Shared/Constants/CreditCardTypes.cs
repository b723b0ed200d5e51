/*
 * Uppercase card brand codes. One code contains a space, so matching must keep it rather than
 * strip whitespace.
 */
namespace TelvoFen.Shared.Constants;

public class CreditCardTypes
{
    public const string Visa = "VISA";

    public const string Mastercard = "MASTERCARD";

    public const string AmericanExpress = "AMERICANEXPRESS";

    public const string Discover = "DISCOVER";

    public const string JCB = "JCB";

    public const string DinersClub = "DINERS CLUB";
}

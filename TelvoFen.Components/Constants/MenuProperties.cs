/*
 * Holds the one key used for menu alignment. Its value is "TitleAlignment", the same string as in
 * TextProperties and SubscriptionFormProperties, not "HorizontalAlign".
 */
namespace TelvoFen.Components.Constants
{
    public class MenuProperties
    {
        public const string HorizontalAlign = "TitleAlignment";
    }
}

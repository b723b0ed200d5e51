/*
 * Keys for the subscription form. HorizontalAlign holds "TitleAlignment", the same value as in
 * TextProperties and MenuProperties.
 */
namespace TelvoFen.Components.Constants
{
    public class SubscriptionFormProperties
    {
        public const string Title = "Title";
        public const string HorizontalAlign = "TitleAlignment";
        public const string ButtonStyle = "ButtonStyle";
        public const string SubscribeButtonTitle = "SubscribeButtonTitle";
    }
}

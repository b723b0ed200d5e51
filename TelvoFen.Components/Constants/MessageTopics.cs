/*
 * Message topic strings in a static class, which cannot be instantiated; each value matches its
 * field name.
 */
namespace TelvoFen.Components.Constants
{
    public static class MessageTopics
    {
        public const string SaveSubscriber = "SaveSubscriber";
        public const string ClearSubscriptionForm = "ClearSubscriptionForm";
        public const string SearchProducts = "SearchProducts";
    }
}

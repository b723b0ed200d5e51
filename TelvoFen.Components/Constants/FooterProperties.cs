/*
 * Property keys for footer content. Each string equals its field name, so it matches the key
 * BaseComponent.GetProperty derives through CallerMemberName from a member of the same name.
 */
namespace TelvoFen.Components.Constants
{
    public class FooterProperties
    {
        public const string BusinessName = "BusinessName";
        public const string BusinessShortDescription = "BusinessShortDescription";
        public const string BusinessDescription = "BusinessDescription";
        public const string BusinessEmail = "BusinessEmail";
        public const string BusinessPhone = "BusinessPhone";
        public const string BusinessAddress = "BusinessAddress";
        public const string SocialMedia = "SocialMedia";
        public const string AddressTitle = "AddressTitle";
        public const string ContactTitle = "ContactTitle";
    }
}

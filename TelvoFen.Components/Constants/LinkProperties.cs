/*
 * Keys for a link's Href and Target values, each spelled as its field name.
 */
namespace TelvoFen.Components.Constants
{
    public class LinkProperties
    {
        public const string Href = "Href";
        public const string Target = "Target";
    }
}

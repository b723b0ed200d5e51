/*
 * Named display sizes; casting a member to int yields its listed number, for example Medium gives
 * 768.
 */
namespace TelvoFen.Shared.Enums
{
    public class DisplaySizesEnum
    {
        public enum DisplaySizes
        {
            XSmall = 575,
            Small = 576,
            Medium = 768,
            Large = 991,
            ExtraLarge = 1200,
            ExtraExtraLarge = 1400,
            ExtraSmall = XSmall
        }
    }
}

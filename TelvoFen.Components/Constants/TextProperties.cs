/*
 * Keys for text components, each equal to its field name except HorizontalAlign, whose value
 * "TitleAlignment" matches the alignment keys of MenuProperties and SubscriptionFormProperties.
 */
namespace TelvoFen.Components.Constants
{
    public class TextProperties
    {
        public const string HorizontalAlign = "TitleAlignment";
        public const string TextOrientation = "TextOrientation";
        public const string FormattingTag = "FormattingTag";
        public const string TextDecoration = "TextDecoration";
        public const string Tag = "Tag";
        public const string Text = "Text";
        public const string FontSize = "FontSize";
    }
}

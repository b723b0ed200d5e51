/*
 * App and Web platform names as string constants; each value equals its member name and compares
 * case-sensitively.
 */
namespace TelvoFen.Shared.Enums
{
    /// <summary>
    /// The purpose of this class is define different name types
    /// of program which are used in different areas and avoid
    /// inconsistent names in the data table that keeps information
    /// about email text templates
    /// </summary>
    public class TemplatePlatformNames {

        public const string App = "App";
        public const string Web = "Web";
    }
}

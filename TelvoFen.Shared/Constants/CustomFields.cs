/*
 * Custom-field keys that hold the app's theme colors: main, light and hover shades, plus the top
 * and bottom gradient colors.
 */
namespace TelvoFen.Shared.Constants;

public class CustomFields
{
    public const string MainColor = "PWA-MAIN-COLOR";

    public const string MainColorHover = "PWA-MAIN-COLOR-HOVER";

    public const string MainLightColor = "PWA-MAIN-LIGHT-COLOR";

    public const string MainGradiantTopColor = "PWA-GRADIENT-TOP-COLOR";

    public const string MainGradiantBottomColor = "PWA-GRADIENT-BOTTOM-COLOR";
}

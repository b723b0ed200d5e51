/*
 * Lowercase identifiers for recognized browser families and engines, plus a fallback for an
 * unrecognized browser. One value uses mixed case, so matching must respect case.
 */
namespace TelvoFen.Shared.Constants;

public class BrowserNames
{
    public const string OPERA = "opera";
    public const string FIREFOX = "firefox";
    public const string SAFARI = "safari";
    public const string EXPLORER = "explorer";
    public const string EDGE = "edge";
    public const string CHROME = "chrome";
    public const string EDGEBASEDONCHROMIUM = "edgeBasedOnChromium";
    public const string BLINK = "blink";
    public const string UNKNOW = "unknow";
}

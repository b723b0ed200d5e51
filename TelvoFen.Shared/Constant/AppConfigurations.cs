/*
 * Holds app-wide settings as static members shared by the whole process: a notification token, a
 * pending notification's type and value, an initialization flag, a theme color, storage and CDN
 * base URLs, and catalog names.
 */
namespace TelvoFen.Shared.Constant;

public class AppConfigurations
{
    public static string iOSTokenNotification { get; set; }

    public static bool InitializedApp { get; set; } = false;
    
    public static string NotificationType { get; set; } = null;
    public static string NotificationValue { get; set; } = null;

    public static string UrlS3 { get; set; } = "https://s3.amazonaws.com/";

    public const string UrlCDN = "https://cdn-resources.example/";

    public static string ThemeColor { get; set; }

    public const string Catalog = "Catalog";

    public const string CategoryCode = "Catalog";
}

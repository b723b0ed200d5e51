/*
 * Footer social link holding an icon CSS class and a target URL, set through the constructor or
 * the setters.
 */
namespace TelvoFen.Components.Models.Footer;

public class SocialMedia
{
    public SocialMedia(string cssClass, string url)
    {
        Icon = cssClass;
        Href = url;
    }

    public SocialMedia()
    {
    }

    public string Icon { get; set; }
    public string Href { get; set; }
}

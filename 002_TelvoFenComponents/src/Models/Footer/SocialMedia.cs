namespace TelvoFen.Components.Models.Footer;

public class SocialMedia
{
    public SocialMedia(string icon, string href)
    {
        Icon = icon;
        Href = href;
    }

    public SocialMedia()
    {
    }

    public string Icon { get; set; }
    public string Href { get; set; }
}

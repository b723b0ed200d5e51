using TelvoFen.Components.Base;
using TelvoFen.Components.Enum;
using TelvoFen.Components.ElementProperties;
using TelvoFen.Components.Converters;

namespace TelvoFen.Components.Models.Footer;

/// <summary>
/// Represents the model for the footer section of a webpage, including business information and social media links.
/// </summary>
public class FooterModel : BaseComponent
{
    public string BusinessName { get; set; }
    public string BusinessLogo { get; set; }
    public string BusinessDescription { get; set; }
    public string BusinessEmail { get; set; }
    public string BusinessPhone { get; set; }
    public string BusinessAddress { get; set; }
    public string ContactTitle { get; set; }
    public string AddressTitle { get; set; }
    public List<SocialMedia> SocialMedia { get; set; }
    public TextAlignment TitleAlignment => GetProperty<TextAlignment>(TextAlignment.Center);
    protected string HorizontalAlignCssClass => ClassNamesConverter.ConvertHorizontalAlign(TitleAlignment);
}

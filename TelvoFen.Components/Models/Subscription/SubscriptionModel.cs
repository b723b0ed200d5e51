using TelvoFen.Components.Base;  
using TelvoFen.Components.Converters;  
using TelvoFen.Components.ElementProperties;  
using TelvoFen.Components.Enum;  
  
namespace TelvoFen.Components.Models.Subscription;  
  
/// <summary>  
/// The subscription business class.  
/// </summary>  
public class SubscriptionModel : BaseComponent, ITextHorizontalAlignmentElement
{  
    /// <summary>  
    /// Gets the RecaptchaPublic key.  
    /// </summary>  
    protected string ReCaptchaPublicKey =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the subscribe title.  
    /// </summary>  
    protected string SubscribeTitle =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the e-mail title.  
    /// </summary>  
    protected string EmailTitle =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the e-mail placeholder.  
    /// </summary>  
    protected string EmailPlaceholder =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the firstname title.  
    /// </summary>  
    protected string FirstNameTitle =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the firstname placeholder.  
    /// </summary>  
    protected string FirstNamePlaceholder =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the CSS class for the button.  
    /// </summary>  
    protected string ButtonStyle =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets the button title.  
    /// </summary>  
    protected string SubscribeButtonTitle =>  
        this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets if the subscription form is showned.  
    /// </summary>  
    protected bool ShowSubscriptionForm =>  
        this.GetProperty(false);  

    /// <summary>  
    /// Gets the title alignment.  
    /// </summary>  
    public TextAlignment TitleAlignment =>  
        this.GetProperty(TextAlignment.Center);  

    /// <summary>  
    /// Gets the horizontal CSS class for the element.  
    /// </summary>  
    protected string HorizontalAlignCssClass =>  
        ClassNamesConverter.ConvertHorizontalAlign(this.TitleAlignment);  
}  

using TelvoFen.Components.Base;  
using TelvoFen.Components.Converters;  
using TelvoFen.Components.ElementProperties;  
using TelvoFen.Components.Enum;  
  
namespace TelvoFen.Components.Models.Text;  

/// <summary>  
/// The class for the HTML Text tag.  
/// </summary>  
public class TextModel : BaseComponent, ITextHorizontalAlignmentElement, ITextOrientation
{  
    /// <summary>  
    /// Gets the Text title alignment.  
    /// </summary>  
    public TextAlignment TitleAlignment =>  
            this.GetProperty(TextAlignment.Center);  

    /// <summary>  
    /// Gets the text orientation.  
    /// </summary>  
    public TextOrientations TextOrientation =>  
            this.GetProperty(TextOrientations.Horizontal);  

    /// <summary>  
    /// Gets the Text title HTML tag.  
    /// </summary>  
    public string Tag =>  
            this.GetProperty(global::TelvoFen.Components.Enum.TagNames.P.ToString());  

    /// <summary>  
    /// Gets or sets the Text title text decoration.  
    /// </summary>  
    public TextDecorations TextDecoration =>  
            this.GetProperty(TextDecorations.None);  

    /// <summary>  
    /// Gets the Text title text.  
    /// </summary>  
    public string Text =>  
            this.GetProperty(string.Empty);  

    /// <summary>  
    /// Gets or sets the Text title bold state.  
    /// </summary>  
    public bool Bold =>  
        this.GetProperty(false);  

    /// <summary>  
    /// Gets or sets the Text title italic state.  
    /// </summary>  
    public bool Italic =>  
        this.GetProperty(false);  

    /// <summary>  
    /// Gets or sets the font size.  
    /// </summary>  
    public int FontSize =>  
        this.GetProperty(14);  

    /// <summary>  
    /// Gets the Text title horizontal alignment CSS class.  
    /// </summary>  
    public string HorizontalAlignCssClass =>  
        ClassNamesConverter.ConvertHorizontalAlign(this.TitleAlignment, this.TextOrientation);  

    /// <summary>  
    /// Gets the Text title orientation CSS class.  
    /// </summary>  
    public string OrientationCssClass =>  
        ClassNamesConverter.ConvertTextOrientation(this.TextOrientation);  

    /// <summary>  
    /// Gets the Text title text decoration CSS class.  
    /// </summary>  
    public string TextDecorationCssClass =>  
        ClassNamesConverter.ConvertTextDecoration(this.TextDecoration);  

    /// <summary>  
    /// Gets the font styles CSS class produted by the Bold and Italic.  
    /// </summary>  
    public string FontStyles =>  
        $"{(this.Bold ? "fw-bold" : string.Empty)} {(this.Italic ? "fst-italic" : string.Empty)}";  

    /// <summary>  
    /// Gets the font size CSS class.  
    /// </summary>  
    public string FontSizeClassName  
    {  
        get  
        {  
            if (this.FontSize > 0)  
            {  
                return $"text-x{this.FontSize}";  
            }  
  
            return string.Empty;  
        }  
    }
}  

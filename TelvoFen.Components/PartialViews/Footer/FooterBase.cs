using TelvoFen.Components.Models.Footer;
namespace TelvoFen.Components.PartialViews.Footer
{
    /// <summary>
    /// Base component for a Footer component, it will contain all the properties and commands for a basic implementation.
    /// </summary>
    public class FooterBase : FooterModel
    {
    }
}

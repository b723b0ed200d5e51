using TelvoFen.Components.Models.Contact;

namespace TelvoFen.Components.PartialViews.Contact
{
    /// <summary>
    /// Base component for a Contact component, it will contain all the properties and commands for a basic implementation.
    /// </summary>
    public class ContactComponentBase : ContactModel
    {
    }
}

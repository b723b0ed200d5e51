using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.Forms;

/// <summary>
/// Represents the model for a form component, which is used to define the structure and options of a dynamical form.
/// </summary>
public class FormComponentModel : BaseComponent
{
    public string FormCode => GetProperty<string>(string.Empty);
}

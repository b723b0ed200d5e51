/*
 * Empty base that gives form components every member of FormComponentModel.
 */
using TelvoFen.Components.Models.Forms;
namespace TelvoFen.Components.PartialViews.Forms
{
    public class FormComponentBase : FormComponentModel
    {
    }
}

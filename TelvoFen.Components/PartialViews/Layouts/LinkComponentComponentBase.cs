/*
 * Base type for link component views, adding no members to LinkComponentComponentModel.
 */
using TelvoFen.Components.Models.Layout;

namespace TelvoFen.Components.PartialViews.Layouts
{
    public class LinkComponentComponentBase : LinkComponentComponentModel
    {
    }
}

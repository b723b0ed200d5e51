/*
 * Empty base that gives content components every member of ContentModel.
 */
using TelvoFen.Components.Models.Content;

namespace TelvoFen.Components.PartialViews.Content
{
    public class ContentComponentBase : ContentModel
    {
    }
}

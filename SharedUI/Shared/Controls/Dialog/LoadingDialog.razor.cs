/*
 * Renders a fixed spinner markup block with no parameters or state, used by the dialog service
 * while a wait is running.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SharedUI.Shared.Controls.Dialog
{
    public class LoadingDialog : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.AddMarkupContent(0, "<div class=\"loader-item\"><div class=\"loader \"></div></div>");
        }
    }
}

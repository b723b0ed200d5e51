/*
 * Shows the Loading fragment while IsLoading is true and the Loaded fragment otherwise, never
 * both.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TelvoFen.Components.Shared.Controls
{
    public class SkeletonScreen : ComponentBase
    {
        [Parameter]
        public bool IsLoading { get; set; }

        [Parameter]
        public RenderFragment Loading { get; set; }

        [Parameter]
        public RenderFragment Loaded { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsLoading)
            {
                builder.AddContent(0, Loading);
                return;
            }
            builder.AddContent(1, Loaded);
        }
    }
}

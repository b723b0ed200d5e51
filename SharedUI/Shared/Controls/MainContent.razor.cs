/*
 * Wraps child content in a container div with vertical margin and an inner row div, appending the
 * caller's classes to each.
 */
using Microsoft.AspNetCore.Components;

namespace SharedUI.Shared.Controls
{
    public partial class MainContent : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }
        [Parameter]
        public string ClassForContent { get; set; }
        [Parameter]
        public string ClassRow { get; set; }
    }
}

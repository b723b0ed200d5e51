/*
 * Base of Modal and OffPageRenderer. The modal registers itself with the cascaded CascadingModal,
 * which draws Body while IsVisible is true, so the modal itself renders nothing in place.
 */
using Microsoft.AspNetCore.Components;

namespace SharedUI.Shared.Controls
{
    public class BaseModal : ComponentBase
    {
        [CascadingParameter]
        public CascadingModal CascadingModal { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public bool PreventClose { get; set; }

        [Parameter]
        public EventCallback OnClose { get; set; }

        [Parameter]
        public bool IsVisible { get; set; }

        public RenderFragment Body { get; protected set; }
    }
}

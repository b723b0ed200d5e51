/*
 * Supplies shared parameters for components that can be dragged, selected by click and titled, and
 * turns them into the CSS class string and attribute text that derived components render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TelvoFen.Components.Shared.Base
{
    public class DraggableComponent : ComponentBase
    {
        [Parameter]
        public bool IsDraggable { get; set; }

        [Parameter]
        public string DraggableComponentTitle { get; set; } = string.Empty;

        [Parameter]
        public EventCallback<DragEventArgs> OnDragStart { get; set; }

        [Parameter]
        public EventCallback<DragEventArgs> OnDragEnd { get; set; }

        [Parameter]
        public EventCallback<MouseEventArgs> OnClick { get; set; }

        /// <summary>
        /// Joined with a single space, so both flags on gives "draggable-item with-title", and both
        /// off gives a lone " " rather than an empty string.
        /// </summary>
        protected string DraggableClasses => string.Join(' ', new string[] {
                  IsDraggable ? "draggable-item" : string.Empty,
                  !string.IsNullOrEmpty(DraggableComponentTitle) ? "with-title" : "" });

        /// <summary>
        /// bool.ToString() gives "True"/"False", and lowering it gives the "true"/"false" form that
        /// HTML attributes expect.
        /// </summary>
        protected string IsDraggableStr => IsDraggable.ToString().ToLower();
    }

}

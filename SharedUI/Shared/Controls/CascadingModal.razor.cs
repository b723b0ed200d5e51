/*
 * Cascades itself so descendants can register modal windows, then renders each visible modal's
 * Body after the child content. Adding and removing both queue a re-render on the renderer's
 * context. Update lets callers re-render after a modal's IsVisible changes, since the list itself
 * stays the same.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SharedUI.Shared.Controls
{
    public partial class CascadingModal : ComponentBase
    {
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// List order is render order: a later-added modal is emitted after earlier ones. Remove
        /// drops only the first matching entry.
        /// </summary>
        private List<BaseModal> Modals { get; set; } = new List<BaseModal>();

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        public void AddModal(BaseModal modal)
        {
            Modals.Add(modal);
            InvokeAsync(() => StateHasChanged());
        }

        public void RemoveModal(BaseModal modal)
        {
            Modals.Remove(modal);
            InvokeAsync(() => StateHasChanged());
        }

        public void Update()
        {
            InvokeAsync(() => StateHasChanged());
        }
    }
}

/*
 * Renders one collapsible section of an AccordionPanel and keeps its open state. It must sit
 * inside the panel's cascading value, and on initialization it registers with the panel, which can
 * then collapse it. Clicking the header toggles the section. In a single-expand panel, opening a
 * section first collapses every registered item. Setting IsExpanded re-renders through
 * InvokeAsync, so the panel can change it on another item.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Enums;
using TelvoFen.Components.Shared.Icons;

namespace SharedUI.TorroZaComponents.AccordionComponent
{
    public class AccordionItem : ComponentBase
    {
        private bool _isExpanded;

        [Parameter] public string Title { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [CascadingParameter] private AccordionPanel ParentAccordion { get; set; }
        [Parameter] public bool IsDefaultExpanded { get; set; } = false;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                // Only a real change triggers a render, so CollapseAll on items that are already
                // closed costs nothing.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    InvokeAsync(StateHasChanged);
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "accordion-item");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "accordion-container");

            builder.OpenElement(4, "div");
            // When expanded, the header gets expand-icon. The body is hidden with d-none rather
            // than removed, so ChildContent stays in the render tree while closed.
            builder.AddAttribute(5, "class", "accordion-header " + (IsExpanded ? "expand-icon" : string.Empty));
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Toggle));

            builder.OpenElement(7, "strong");
            builder.AddContent(8, Title);
            builder.CloseElement();

            builder.OpenComponent<PhosphorIcon>(9);
            builder.AddComponentParameter(10, "IconName", PhosphorIconNames.CaretDown);
            builder.AddComponentParameter(11, "CssClass", "caret-icon");
            builder.CloseComponent();

            builder.CloseElement();

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "accordion-body " + (!IsExpanded ? "d-none" : string.Empty));
            builder.AddContent(14, ChildContent);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        private void Toggle()
        {
            // When opening in a single-expand panel, all items are closed first, this one
            // included, and the flip below then opens it. Closing an item never touches the
            // others.
            if (!ParentAccordion.IsMultiExpandable && !IsExpanded)
            {
                ParentAccordion.CollapseAll();
            }
            IsExpanded = !IsExpanded;
        }

        public void Collapse()
        {
            IsExpanded = false;
        }

        protected override void OnInitialized()
        {
            // Both Toggle and registration use the parent, so the item throws at once without one.
            if (ParentAccordion == null)
            {
                throw new ArgumentNullException(nameof(ParentAccordion), "TabPage must exist within a TabControl");
            }
            base.OnInitialized();
            ParentAccordion.RegisterItem(this);

            if(IsDefaultExpanded)
            {
                // In a multi-expand panel this is the only place a default-expanded item is
                // opened. In a single-expand panel, RegisterItem has already opened it.
                IsExpanded = true;
            }
        }
    }
}

/*
 * Hosts accordion items. It cascades itself to its child content so each AccordionItem can
 * register, and keeps the registered items so they can be collapsed together. The style enum adds
 * an extra CSS class to the panel wrapper.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SharedUI.TorroZaComponents.AccordionComponent
{
    public class AccordionPanel : ComponentBase
    {
        public enum AccordionStyleClass
        {
            AccordionDefault,
            AccordionGrid,
            AccordionInline
        }

        [Parameter] public bool IsMultiExpandable { get; set; } = false;
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public AccordionStyleClass AccordionStyle { get; set; } = AccordionStyleClass.AccordionDefault;
        /// <summary>
        /// Items are added and never removed here, so the list keeps every item registered while
        /// this panel exists.
        /// </summary>
        private List<AccordionItem> Items { get; set; } = new List<AccordionItem>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            RenderFragment panelContent = panelBuilder =>
            {
                panelBuilder.OpenElement(3, "div");
                panelBuilder.AddAttribute(4, "class", "accordion-panel " + GetAccordionStyle());
                panelBuilder.AddContent(5, ChildContent);
                panelBuilder.CloseElement();
            };

            builder.OpenComponent<CascadingValue<AccordionPanel>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "ChildContent", panelContent);
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }

        public void RegisterItem(AccordionItem item)
        {
            Items.Add(item);

            // In a single-expand panel, a default-expanded item closes the items registered before
            // it. When several items are default-expanded, the last one to register stays open.
            if (!IsMultiExpandable && item.IsDefaultExpanded)
            { 
                CollapseAll();
                item.IsExpanded = true;
            }

            StateHasChanged();
        }

        public void CollapseAll()
        {
            foreach (var item in Items)
            {
                item.Collapse();
            }
        }

        public string GetAccordionStyle()
        {
            // The default style adds no class, so the wrapper's class is just accordion-panel
            // followed by a trailing space.
            return AccordionStyle switch
            {
                AccordionStyleClass.AccordionGrid => "accordion-grid",
                AccordionStyleClass.AccordionInline => "accordion-inline",
                _ => string.Empty,
            };
        }
    }
}

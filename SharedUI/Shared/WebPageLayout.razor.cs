/*
 * Layout that places the routed page's Body inside two nested divs, an outer main div and an inner
 * div with content spacing classes, and adds nothing else.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace SharedUI.Shared
{
    public class WebPageLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "main");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "content mx-2 px-2");
            builder.AddContent(4, Body);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}

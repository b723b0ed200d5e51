/*
 * Renders a content block as one focusable div that carries the component's id, title and CSS
 * classes, with its inner HTML taken straight from the Html property.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TelvoFen.Components.PartialViews.Content
{
    public class ContentComponent : ContentComponentBase
    {
        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            // Stopping propagation keeps a click on this block from also reaching the click
            // handlers of enclosing components.
            builder.AddEventStopPropagationAttribute(2, "onclick", true);
            builder.AddAttribute(3, "tabindex", "0");
            builder.AddAttribute(4, "data-title", DraggableComponentTitle);
            builder.AddAttribute(5, "data-id", Component.Id);
            builder.AddAttribute(6, "class", AllCssClasses);
            builder.AddMultipleAttributes(7, Attributes);
            // MarkupString makes Blazor insert Html as raw markup instead of encoding it as text.
            builder.AddContent(8, new MarkupString(Html));
            builder.CloseElement();
        }

        #endregion
    }
}

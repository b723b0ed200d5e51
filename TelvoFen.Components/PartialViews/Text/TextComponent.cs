/*
 * Renders a single element holding the text, built by hand from the model's tag name, alignment,
 * font, decoration and animation settings. A click on the element runs OnClick and does not bubble
 * to enclosing elements.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TelvoFen.Components.Models.Text;
using System.Diagnostics.CodeAnalysis;

namespace TelvoFen.Components.PartialViews.Text
{
    [SuppressMessage("Minor Code Smell", "S3515:\"Original\" should be a parameterless constructor", Justification = "<Pending>")]
    public class TextComponent : TextModel
    {
        /// <summary>
        /// Trim drops the outer spaces left when the first or last class part is empty, but a blank
        /// middle part still leaves a double space inside.
        /// </summary>
        private string CssClassNames => $"{HorizontalAlignCssClass} {OrientationCssClass} {FontSizeClassName}".Trim();

        [SuppressMessage("Minor Code Smell", "S3598:One-member component should be merged into its parent", Justification = "<Pending>")]
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The counter yields the same sequence numbers on every render because there are no
            // branches, which lets the diff match attributes between renders.
            int count = 0;

            builder.OpenElement(count++, Tag.ToLower());
            builder.AddAttribute(count++, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            // Stops the click at this element so a click on nested text selects only this
            // component.
            builder.AddEventStopPropagationAttribute(count++, "onclick", true);
            builder.AddAttribute(count++, "data-id", Component.Id);
            builder.AddAttribute(count++, "data-animation-name", AnimationName);
            builder.AddAttribute(count++, "data-animation-delay", AnimationDelay);
            builder.AddAttribute(count++, "data-animation-duration", AnimationDuration);
            builder.AddAttribute(count++, "class", $"{CssClassNames} {TextDecorationCssClass} {FontStyles} {AllCssClasses} text-component");
            // The last use needs no increment because nothing else is added after it.
            builder.AddContent(count, Text);
            builder.CloseElement();
        }

    }
}

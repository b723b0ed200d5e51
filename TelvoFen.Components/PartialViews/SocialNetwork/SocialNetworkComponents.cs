/*
 * Renders a list of social network links as a focusable list whose classes come from the
 * alignment, gap and shared CSS settings. Each link opens in a new tab and shows an icon element
 * whose class comes from the item.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.SocialNetwork;
using System.Diagnostics.CodeAnalysis;

namespace TelvoFen.Components.PartialViews.SocialNetwork
{

    [SuppressMessage("Minor Code Smell", "S1109:Object initialization blocks should be used", Justification = "<Pending>")]
    public class SocialNetworkComponents : SocialNetworkComponentBase
    {
        /// <summary>
        /// Every loop pass reuses sequence numbers 8 to 14. Without keys the diff matches list
        /// items by position, so reordering items updates them in place.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {

            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "social-networks-wrap " + HorizontalAlignCssClass + " gap-" + Gap + " " + AllCssClasses);
            // Null-safe here, so a missing Component renders without a data-id value instead of
            // throwing.
            builder.AddAttribute(2, "data-id", Component?.Id);
            builder.AddMultipleAttributes(3, Attributes);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClick));
            builder.AddEventStopPropagationAttribute(5, "onclick", true);
            // Makes the list focusable from the keyboard even though a ul normally is not.
            builder.AddAttribute(6, "tabindex", "0");
            builder.AddAttribute(7, "data-title", DraggableComponentTitle);

            // A null SocialNetworks list renders an empty ul rather than failing.
            foreach (SocialNetworkItem socialNetworkItem in SocialNetworks?.SocialNetworks ?? new List<SocialNetworkItem>())
            {
                builder.OpenElement(8, "li");
                builder.OpenElement(9, "a");
                builder.AddAttribute(10, "href", socialNetworkItem.Href);
                builder.AddAttribute(11, "target", "_blank");
                builder.AddAttribute(12, "aria-label", socialNetworkItem.Name);
                builder.OpenElement(13, "i");
                builder.AddAttribute(14, "class", socialNetworkItem.Classes);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }


        protected override void OnInitialized()
        {
            base.OnInitialized();
            StateHasChanged();
        }

    }
}

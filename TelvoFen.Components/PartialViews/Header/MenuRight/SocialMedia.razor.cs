/*
 * Renders the business's social network links as a list, reading them from the cascaded business
 * configuration.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.Footer;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Header.MenuRight
{
    public class SocialMedia : ComponentBase
    {
        #region Internal properties

        [CascadingParameter]
        private IBusinessConfiguration BusinessConfiguration { get; set; }

        #endregion

        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "social-network-list");
            // A missing configuration or a missing list yields an empty ul. The model type is
            // written in full because this component's own class is also named SocialMedia.
            foreach (var network in BusinessConfiguration?.SocialMedia ?? new List<Models.Footer.SocialMedia>())
            {
                builder.OpenElement(2, "li");
                builder.AddAttribute(3, "class", "social-network-item");
                builder.OpenElement(4, "a");
                builder.AddAttribute(5, "href", network.Href);
                // Each link opens in a new browsing context, and the icon's class comes directly
                // from the network's Icon value.
                builder.AddAttribute(6, "target", "_blank");
                builder.AddAttribute(7, "aria-label", "Red social");
                builder.OpenElement(8, "i");
                builder.AddAttribute(9, "class", network.Icon);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        #endregion
    }
}

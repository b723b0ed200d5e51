using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Models.Footer;
using TelvoFen.Components.Shared;

namespace TelvoFen.Components.PartialViews.Footer
{
    /// <summary>
    /// Component that is the glue for a cms implementation, it will get all the implementation related code from a source code to be follow by components.
    /// </summary>
    public class FooterComponent: FooterBase
    {
        #region Internal properties

        /// <summary>
        /// Container the child elements of the footer.
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        #endregion

        #region Render

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "footer");
            builder.AddAttribute(1, "class", $"{Component?.CssClass} {HorizontalAlignCssClass}");
            builder.AddAttribute(2, "data-id", Component?.Id);
            builder.AddMultipleAttributes(3, Attributes);
            // Sequence numbers 4 to 6 repeat on each pass; Blazor allows this inside loops, and
            // the key below lets it match children by id rather than by position.
            foreach (var child in Component.Children)
            {
                builder.OpenComponent<ComponentRenderer>(4);
                builder.AddComponentParameter(5, "Component", child);
                builder.AddComponentParameter(6, "AssemblyName", AssemblyName);
                // Keys must be unique among siblings, and Blazor throws if two children share an
                // id.
                builder.SetKey(child.Id);
                builder.CloseComponent();
            }

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mc-row copyright-wrap");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "mc-col-12 ");

            builder.OpenElement(11, "label");
            builder.AddAttribute(12, "class", $"copyright {HorizontalAlignCssClass}");
            builder.AddMarkupContent(13, "© ");
            // The year is read from the local clock on every render, not stored.
            builder.AddContent(14, DateTime.Now.Year);
            builder.AddContent(15, " ");
            builder.AddContent(16, BusinessName);
            builder.AddContent(17, " - Todos los derechos reservados ");
            builder.CloseElement();
            builder.AddMarkupContent(18, "\r\n            ");

            builder.OpenElement(19, "label");
            builder.AddAttribute(20, "class", $"powered-by {HorizontalAlignCssClass}");
            builder.AddContent(21, "Powered by Northwind+");
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

        #region Private methods

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // Values are copied only when a component is supplied; otherwise the properties keep
            // whatever they already held.
            if (Component is not null)
            {
                // Each key matches the property it fills, and that property's current value is
                // passed as the second argument. Only BusinessName is used by this render method;
                // the other values are stored on the model.
                BusinessName = Component.GetValueAs("BusinessName", BusinessName);
                BusinessPhone = Component.GetValueAs("BusinessPhone", BusinessPhone);
                BusinessEmail = Component.GetValueAs("BusinessEmail", BusinessEmail);
                BusinessAddress = Component.GetValueAs("BusinessAddress", BusinessAddress);
                ContactTitle = Component.GetValueAs("ContactTitle", ContactTitle);
                AddressTitle = Component.GetValueAs("AddressTitle", AddressTitle);
                BusinessDescription = Component.GetValueAs("BusinessDescription", BusinessDescription);
                SocialMedia = Component.GetValueAs<List<SocialMedia>>("SocialMedia", SocialMedia);

                Refresh();
            }
        }
        #endregion
    }
}

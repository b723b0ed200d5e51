/*
 * The web counterpart of the default app header. It renders a <header class="web-menu"> that hosts
 * WebHeaderComponent and WebMenuComponent. On initialization it creates each child's model from
 * Component.Clone() with Type replaced, then renders both through ComponentRenderer using the same
 * AssemblyName.
 */
using TelvoFen.Components.PartialViews.Menu;
using TelvoFen.Components.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TelvoFen.Components.PartialViews.Header
{
    public class DefaultWebHeaderComponent : HeaderComponentBase
    {
        /// <summary>
        /// Both are filled in OnInitialized, before any render reads them.
        /// </summary>
        private IComponentViewModel HeaderComponent { get; set; } = default!;
        private IComponentViewModel MenuComponent { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "header");
            // "web-menu" always precedes the classes from AllCssClasses.
            builder.AddAttribute(1, "class", "web-menu " + AllCssClasses);
            builder.AddMultipleAttributes(2, Attributes);
            // A null Component id means no data-id attribute is rendered.
            builder.AddAttribute(3, "data-id", Component?.Id);
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));

            builder.OpenComponent<Shared.ComponentRenderer>(5);
            builder.AddComponentParameter(6, "Component", HeaderComponent);
            builder.AddComponentParameter(7, "AssemblyName", AssemblyName);
            builder.CloseComponent();

            builder.OpenComponent<Shared.ComponentRenderer>(9);
            builder.AddComponentParameter(10, "Component", MenuComponent);
            builder.AddComponentParameter(11, "AssemblyName", AssemblyName);
            builder.CloseComponent();

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Setting Type on the clone leaves Component's own Type untouched, so the two children
            // differ only in the type they render as.
            HeaderComponent = (IComponentViewModel)Component.Clone();
            HeaderComponent.Type = typeof(WebHeaderComponent).FullName ?? string.Empty;
            MenuComponent = (IComponentViewModel)Component.Clone();
            MenuComponent.Type = typeof(WebMenuComponent).FullName ?? string.Empty;
            // Triggers a re-render so the renderers receive the newly built models.
            Refresh();
        }
    }
}

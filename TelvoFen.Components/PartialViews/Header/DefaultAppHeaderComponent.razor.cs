/*
 * Wraps the app header and the app menu in one <header> element. On initialization it takes two
 * results of Component.Clone(), sets one's Type to AppHeaderComponent and the other's to
 * AppMenuComponent, and passes each to a ComponentRenderer together with AssemblyName. Both
 * children therefore render from the same model data as this component but as different component
 * types.
 */
using TelvoFen.Components.PartialViews.Menu;
using TelvoFen.Components.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TelvoFen.Components.PartialViews.Header
{
    public class DefaultAppHeaderComponent : HeaderComponentBase
    {
        /// <summary>
        /// Assigned in OnInitialized before the first render, so BuildRenderTree never sees these
        /// as null.
        /// </summary>
        private IComponentViewModel HeaderComponent { get; set; } = default!;
        private IComponentViewModel MenuComponent { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "header");
            // The fixed "sidebar no-print" classes come first, followed by whatever AllCssClasses
            // supplies.
            builder.AddAttribute(1, "class", "sidebar no-print " + AllCssClasses);
            builder.AddMultipleAttributes(2, Attributes);
            // If Component is null, the null value makes Blazor leave the data-id attribute out.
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
            // Type is changed on the cloned object rather than on Component itself, so this
            // component's own model keeps its original Type.
            HeaderComponent = (ViewModels.IComponentViewModel)Component.Clone();
            // An empty string is used if FullName is ever null.
            HeaderComponent.Type = typeof(AppHeaderComponent).FullName ?? string.Empty;
            MenuComponent = (ViewModels.IComponentViewModel)Component.Clone();
            MenuComponent.Type = typeof(AppMenuComponent).FullName ?? string.Empty;
            Refresh();
        }
    }
}

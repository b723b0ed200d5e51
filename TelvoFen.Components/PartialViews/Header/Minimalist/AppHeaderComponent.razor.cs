/*
 * Renders one header element holding two ComponentRenderer children that receive clones of the
 * inherited Component. One clone is retyped to HeaderComponent and the other to AppMenuComponent.
 * OnInitialized assigns both clones before the first render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TelvoFen.Components.Shared;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.PartialViews.Header.Minimalist;

public class AppHeaderComponent : HeaderComponentBase
{
    private IComponentViewModel? HeaderComponent { get; set; }
    private IComponentViewModel? MenuComponent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers stay fixed literals so Blazor's diff can match frames across renders.
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "min-navigation-bar space-menu " + AllCssClasses);
        builder.AddMultipleAttributes(2, Attributes);
        // A null Component yields a null value, which Blazor drops instead of rendering data-id.
        builder.AddAttribute(3, "data-id", Component?.Id);
        // Clicks bubbling up from either child renderer also reach OnClick.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, OnClick));

        builder.OpenComponent<ComponentRenderer>(5);
        builder.AddComponentParameter(6, "Component", HeaderComponent);
        builder.AddComponentParameter(7, "AssemblyName", AssemblyName);
        builder.CloseComponent();

        builder.AddMarkupContent(8, "\r\n    ");

        builder.OpenComponent<ComponentRenderer>(9);
        builder.AddComponentParameter(10, "Component", MenuComponent);
        builder.AddComponentParameter(11, "AssemblyName", AssemblyName);
        builder.CloseComponent();

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();

        // The null-forgiving operator means a missing Component throws here during initialization.
        HeaderComponent = (IComponentViewModel)Component!.Clone()!;
        // A null FullName falls back to an empty Type string.
        HeaderComponent.Type = typeof(HeaderComponent).FullName ?? string.Empty;

        MenuComponent = (IComponentViewModel)Component!.Clone()!;
        MenuComponent.Type = typeof(AppMenuComponent).FullName ?? string.Empty;

        Refresh(null);
    }
}

/*
 * Renders the ComponentBase model through ComponentRenderer. The render is keyed by the model's
 * Id, so Blazor keeps one renderer instance per model across re-renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using SharedUI.Shared.Builders;
using TelvoFen.Shared.Enums;
using TelvoFen.Shared.Services;
using TelvoFen.Components.Models.Component;

namespace SharedUI.Shared.Builders;
public class BuilderComponents : BuilderComponentsBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TelvoFen.Components.Shared.ComponentRenderer>(0);
        builder.AddComponentParameter(1, "Component", ComponentBase);
        builder.SetKey(ComponentBase.Id);
        builder.CloseComponent();
    }
}

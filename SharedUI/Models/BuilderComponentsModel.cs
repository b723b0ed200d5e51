/*
 * Blazor component base with no logic of its own; it only takes parameters: a list of component
 * view models, one view model and a PageBuilder.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.ViewModels;
using SharedUI.Shared.Builders;

namespace SharedUI.Models
{
    public class BuilderComponentsModel : ComponentBase
    {
        [Parameter] public List<IComponentViewModel> Components { get; set; }
        [Parameter] public IComponentViewModel ComponentBase { get; set; }
        [Parameter] public PageBuilder PageBuilder { get; set; }
    }
}

/*
 * Gives the component a cascaded `IComponentConfiguration` and an injected `ILocalizationService`;
 * this part of the class holds no logic.
 */
using Microsoft.AspNetCore.Components;
using TelvoFen.Components.Services;
using TelvoFen.Components.ViewModels;

namespace SharedUI.Shared.Controls
{
    public partial class OffLineWarning
    {

        [CascadingParameter] private IComponentConfiguration ComponentConfiguration { get; set; }

        [Inject] ILocalizationService _localizationService { get; set; }

    }
}

/*
 * Declares preview state, a preview model and a selected component, with operations to refresh,
 * convert to component models and unsubscribe components.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Components;
using TelvoFen.Shared.Models;

namespace TelvoFen.Shared.Services;

public interface IPreviewComponentsViewModel
{
    PreviewComponentModel PreviewComponent { get; set; }
    IComponentViewModel SelectedComponent { get; set; }

    void RefreshAll(List<IComponentViewModel> components);
    List<ComponentsModel> ToComponents();
    void UnSubscribe(IComponentViewModel component);
    /// <summary>
    /// Takes header and footer separately from the other property components and returns a bool.
    /// </summary>
    bool UpdateProperties(List<IComponentViewModel> propertyComponents, PropertyComponentModel header, PropertyComponentModel footer);
}

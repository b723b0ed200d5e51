/*
 * Holds what the page editor sent to the preview page. ToComponents gives the page's component
 * tree for a rebuild. UpdateProperties copies the values of the component selected in the editor
 * onto the one already rendered (page, header or footer) and reports whether it found it there,
 * so the preview page rebuilds only when it did not.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.ViewModels;
using TelvoFen.Shared.Components;
using TelvoFen.Shared.Models;
using TelvoFen.Shared.Services;

namespace SharedUI.ViewModel;

public class PreviewComponentsViewModel : IPreviewComponentsViewModel
{
    public PreviewComponentModel PreviewComponent { get; set; }

    public IComponentViewModel SelectedComponent { get; set; }

    public List<ComponentsModel> ToComponents()
    {
        // Returns an empty list when the preview, page or root is null; otherwise the list holds
        // only the root.
        var root = PreviewComponent?.CurrentPage?.RootComponent;

        return root is null ? new List<ComponentsModel>() : new List<ComponentsModel> { root };
    }

    public bool UpdateProperties(List<IComponentViewModel> propertyComponents, PropertyComponentModel header, PropertyComponentModel footer)
    {
        var selected = PreviewComponent?.SelectedComponent;

        if (selected is null)
        {
            return false;
        }

        // The list is copied, so adding the header and footer leaves the caller's list unchanged.
        var components = new List<IComponentViewModel>(propertyComponents ?? new List<IComponentViewModel>());

        if (header is not null)
        {
            // The header and footer are appended after the page components, so a page component
            // with the same id is found first.
            components.Add(header);
        }

        if (footer is not null)
        {
            components.Add(footer);
        }

        // The search is depth-first in list order, and the first component with the id wins.
        SelectedComponent = Find(components, selected.Id);

        // A different child count means the structure changed. The values are then not copied, and
        // false tells the preview page to rebuild.
        if (SelectedComponent is null || (SelectedComponent.Children?.Count ?? 0) != (selected.Children?.Count ?? 0))
        {
            return false;
        }

        Update(SelectedComponent, selected);
        return true;
    }

    /// <summary>
    /// Walks every component and its descendants. For each one it searches again from the current
    /// page's root and copies values from the preview component with the same id. Components with
    /// no match keep their values.
    /// </summary>
    public void RefreshAll(List<IComponentViewModel> components)
    {
        var root = PreviewComponent?.CurrentPage?.RootComponent;

        foreach (var component in components ?? new List<IComponentViewModel>())
        {
            var preview = Find(root, component.Id);

            if (preview is not null)
            {
                Update(component, preview);
            }

            RefreshAll(component.Children);
        }
    }

    public void UnSubscribe(IComponentViewModel component)
    {
        if (component is null)
        {
            return;
        }

        // The parent is disposed before its children, recursing through the whole subtree.
        component.Dispose();

        foreach (var child in component.Children ?? new List<IComponentViewModel>())
        {
            UnSubscribe(child);
        }
    }

    private static void Update(IComponentViewModel component, ComponentPreview preview)
    {
        component.Animation = preview.Animation;
        component.IsVisible = preview.IsVisible;
        component.CssCode = preview.CssCode;

        // Only a PropertyComponentModel carries CssClass and a property map. Other view models get
        // only the animation, visibility and CSS code.
        if (component is not PropertyComponentModel model)
        {
            return;
        }

        model.CssClass = preview.CssClass;
        // The model is disposed before the new values go in. Initialize and Refresh run after the
        // loop, so it starts again from the updated map.
        model.Dispose();

        foreach (var property in preview.Properties ?? new List<ComponentPropertyValueDto>())
        {
            var value = ComponentsModel.GetValue(new ComponentPropertyModel
            {
                PropertyName = property.PropertyName,
                Value = property.Value,
                ValueType = property.ValueType
            });

            // A property for which GetValue returns null keeps its previous entry rather than
            // being cleared.
            if (value is not null)
            {
                model.Properties[property.PropertyName] = value;
            }
        }

        model.Initialize();
        model.Refresh(nameof(PropertyComponentModel.Properties));
    }

    private static IComponentViewModel Find(List<IComponentViewModel> components, string id)
    {
        foreach (var component in components ?? new List<IComponentViewModel>())
        {
            if (component.Id == id)
            {
                return component;
            }

            var found = Find(component.Children, id);

            if (found is not null)
            {
                return found;
            }
        }

        return null;
    }

    private static ComponentPreview Find(ComponentPreview component, string id)
    {
        if (component is null || component.Id == id)
        {
            return component;
        }

        // Children are searched in order, and FirstOrDefault stops at the first subtree that
        // contains the id. Returns null when no subtree does or when Children is null.
        return component.Children?.Select(child => Find(child, id)).FirstOrDefault(found => found is not null);
    }
}

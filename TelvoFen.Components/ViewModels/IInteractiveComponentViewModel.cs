using Microsoft.AspNetCore.Components.Web;

namespace TelvoFen.Components.ViewModels;

/// <summary>
/// This interface represents all iteractives ViewModel
/// </summary>
public interface IInteractiveComponentViewModel : IComponentViewModel
{
    /// <summary>
    /// Indicates whether the component can be dragged or not
    /// </summary>
    bool IsDraggable { get; }

    /// <summary>
    /// Gets the title to be shown when dragging
    /// </summary>
    string DraggableComponentTitle { get; }

    /// <summary>
    /// Performs the drag star
    /// </summary>
    /// <param name="eventArguments">The arguments.</param>
    void OnDragStart(DragEventArgs eventArguments);

    /// <summary>
    /// Performs the Drag end
    /// </summary>
    /// <param name="eventArguments">The arguments.</param>
    void OnDragEnd(DragEventArgs eventArguments);

    /// <summary>
    /// Performs the mouse click
    /// </summary>
    /// <param name="eventArguments">The arguments.</param>
    void OnClick(MouseEventArgs eventArguments);
}

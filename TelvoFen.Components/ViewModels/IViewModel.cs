namespace TelvoFen.Components.ViewModels;

/// <summary>
/// Base of the view models the components are built from.
/// </summary>
public interface IViewModel
{
}

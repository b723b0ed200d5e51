using System.ComponentModel;

namespace TelvoFen.Components.ViewModels;

/// <summary>
/// Interface for the property value view model
/// </summary>
public interface IPropertyValueViewModel : INotifyPropertyChanged, ICloneable
{
    /// <summary>
    /// Gets whether the update on Db is prevented
    /// </summary>
    bool PreventSave { get; }

    /// <summary>
    /// Gets the property name
    /// </summary>
    string PropertyName { get; }
}

/// <summary>
/// Interface for the property value view model
/// </summary>
public interface IPropertyValueViewModel<T> : IPropertyValueViewModel
{
    /// <summary>
    /// Gets or sets the value
    /// </summary>
    T Value { get; set; }

    /// <summary>
    /// Sets the value without trigged the  PropertyChanged event.
    /// </summary>
    T ValueWithoutTriggerEvent { set; }
}

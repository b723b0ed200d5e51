/*
 * Typed, named setting value that raises PropertyChanged only when Value is set to something
 * different, while ValueWithoutTriggerEvent makes the same write silently.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Models.Component;

public sealed class PropertyViewModel<T> : IPropertyValueViewModel<T> {
  public string PropertyName { get; }
  private T? _value;
  public bool PreventSave { get; }

  public T? Value {
    get => _value;
    set {
      if (EqualityComparer<T>.Default.Equals(value, _value)) return;
      _value = value;
      OnPropertyChanged();
    }
  }
  
  public T? ValueWithoutTriggerEvent {
    get => _value;
    set {
      if (EqualityComparer<T>.Default.Equals(value, _value)) return;
      _value = value;
    }
  }

  public PropertyViewModel(string propertyName, T? value, bool preventSave) {
    PreventSave = preventSave;
    PropertyName = propertyName;
    _value = value;
  }
  
  /// <summary>
  /// Goes through the Value setter, so a non-default value raises the event, though no handler can
  /// be attached yet.
  /// </summary>
  public PropertyViewModel(string propertyName, T? value) {
    PropertyName = propertyName;
    Value = value;
  }
  
  public PropertyViewModel(string propertyName) {
    PropertyName = propertyName;
  }

  public event PropertyChangedEventHandler? PropertyChanged;

  private void OnPropertyChanged([CallerMemberName] string? propertyName = null) {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  public object Clone() {
    // Deep-copies the value by serializing and deserializing it with System.Text.Json, so T must
    // round-trip through JSON; the copy has no subscribers and keeps the same PreventSave.
    return new PropertyViewModel<T>(PropertyName, JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(Value)), PreventSave);
  }
}

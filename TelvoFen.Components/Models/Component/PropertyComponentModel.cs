/*
 * Keeps a component's settings as property view models keyed by name, and turns a change in any of
 * them into one PropertyChanged on the model named Properties. Initialize subscribes to every
 * entry and Dispose unsubscribes, so each Initialize needs a matching Dispose. SetValueAs runs
 * Dispose, writes, then runs Initialize, and its writes raise no event because they bypass each
 * entry's Value setter.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Models.Component;

public class PropertyComponentModel : IComponentViewModel {
  public Dictionary<string, IPropertyValueViewModel> Properties { get; set; } = new();
  public string? Id { get; set; }
  public string? ParentId { get; set; }
  public string? CssClass { get; set; }
  public string? Animation { get; set; }
  public string Type { get; set; } = default!;
  public bool IsVisible { get; set; }
  public IComponentViewModel Parent { get; set; } = default!;
  public List<IComponentViewModel> Children { get; set; } = new();
  public string? CssStyleSheet { get; set; }
  public string? CssCode { get; set; }
  public Dictionary<string, string> CssProperties { get; set; } = new();
  public bool ShowNode { get; set; }
  public bool Filtered { get; set; }

  public PropertyComponentModel() { }

  public PropertyComponentModel(IEnumerable<IPropertyValueViewModel> propertyValueViewModels) {
    // ToDictionary throws if two view models share a PropertyName, and no entry is subscribed
    // until Initialize runs.
    Properties = propertyValueViewModels.ToDictionary(x => x.PropertyName);
  }

  public void Initialize() {
    foreach (var property in Properties.Values) {
      property.PropertyChanged += PropertyValueChangedOnPropertyChanged;
    }
  }

  private void PropertyValueChangedOnPropertyChanged(object? sender, PropertyChangedEventArgs e) {
    OnPropertyChanged(nameof(Properties));
  }

  public void Refresh(string propertyName) {
    OnPropertyChanged(propertyName);
  }

  public void Dispose() {
    foreach (var property in Properties.Values) {
      property.PropertyChanged -= PropertyValueChangedOnPropertyChanged;
    }
  }

  public T? GetValueAs<T>(string propertyName) {
    // Returns the stored value only when the entry exists and is an IPropertyValueViewModel<T>; a
    // missing name or an entry of another type gives default(T).
    if (Properties.TryGetValue(propertyName, out var obj) && obj is IPropertyValueViewModel<T> property) {
      return property.Value;
    }
    return default;
  }

  public T GetValueAs<T>(string propertyName, T defaultValue) {
    if (Properties.TryGetValue(propertyName, out var obj) && obj is IPropertyValueViewModel<T> property) {
      return property.Value ?? defaultValue;
    }

    return defaultValue;
  }

  public TEnum GetValueAsEnum<TEnum>(string propertyName, TEnum fallbackValue) where TEnum : struct {
    return GetValueAs<TEnum>(propertyName, fallbackValue);
  }

  public event PropertyChangedEventHandler? PropertyChanged;

  private void OnPropertyChanged([CallerMemberName] string? propertyName = null) {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  public object Clone() {
    return MemberwiseClone();
  }

  public IComponentViewModel CloneComponent() {
    // MemberwiseClone shares Parent, Children, CssProperties and the PropertyChanged subscribers
    // with the original; only Properties gets freshly cloned entries, which stay unsubscribed
    // until Initialize is called on the copy.
    var cloned = (PropertyComponentModel)MemberwiseClone();
    cloned.Properties = cloned.Properties.ToDictionary(entry => entry.Key,
      entry => (IPropertyValueViewModel)entry.Value.Clone());

    return cloned;
  }

  public Dictionary<string, IPropertyValueViewModel> GetProperties() {
    return Properties;
  }

  public void SetValueAs<T>(string propertyName, T value, bool preventSave) {
    Dispose();
    
    // An existing entry is written through ValueWithoutTriggerEvent, so the cast throws if it
    // holds another type; a missing name gets a new entry built with preventSave.
    if (Properties.ContainsKey(propertyName)) {
      ((IPropertyValueViewModel<T>)Properties[propertyName]).ValueWithoutTriggerEvent = value;
    } else {
      Properties.Add(propertyName, new PropertyViewModel<T>(propertyName, value,preventSave));
    }
    
    Initialize();
  }
}

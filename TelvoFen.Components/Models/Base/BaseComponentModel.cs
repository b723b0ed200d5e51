/*
 * Base component that adds property-change notification: SetProperty writes a backing field and
 * raises PropertyChanged, using the caller's member name, only when the new value differs, and it
 * returns whether anything changed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TelvoFen.Components.Base;

namespace TelvoFen.Components.Models.Base;

public class BaseComponentModel : BaseComponent, INotifyPropertyChanged {
  
  public event PropertyChangedEventHandler? PropertyChanged;

  private void OnPropertyChanged([CallerMemberName] string? propertyName = null) {
    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
  }

  public bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string? propertyName = null) {
    if (EqualityComparer<T>.Default.Equals(storage, value)) return false;

    storage = value;
    OnPropertyChanged(propertyName);
    return true;
  }
}

/*
 * Data record for one component setting: owning component id, optional language, property name,
 * value held as text, a value type name, a multi-language flag and a default.
 */
namespace TelvoFen.Components.Models.Component;

public class ComponentPropertyModel {
  public string? ComponentId { get; set; }
  public string? Language { get; set; }
  public string PropertyName { get; set; } = default!;
  public string? Value { get; set; }
  public string ValueType { get; set; } = default!;
  public bool IsMultiLanguage { get; set; } = false;
  public string? DefaultValue { get; set; }
}

/*
 * The values an adaptive-properties child holds for its parent, keyed by property name. They come
 * as CMS data, so each value is turned into the type of the parent's property before it is written.
 */
using System.Text.Json;
using TelvoFen.Components.ViewModels;

namespace TelvoFen.Components.Models.AdaptiveProperties;

public class AdaptiveSettings
{
    public Dictionary<string, object> Properties { get; set; } = new();

    /// <summary>
    /// Writes each entry whose name the target also has and skips other names; a null values
    /// dictionary writes nothing.
    /// </summary>
    public static void SetValues(Dictionary<string, IPropertyValueViewModel> target, Dictionary<string, object> values, IComponentViewModel component)
    {
        foreach (var (name, value) in values ?? new())
        {
            if (target.TryGetValue(name, out var property))
                WriteValue(property, value);
        }
    }

    /// <summary>
    /// Works like the overload above, but each source view model is asked by reflection for its
    /// Value property; a model without that property passes null, which becomes the target type's
    /// default.
    /// </summary>
    public static void SetValues(Dictionary<string, IPropertyValueViewModel> target, Dictionary<string, IPropertyValueViewModel> values, IComponentViewModel component)
    {
        foreach (var (name, value) in values ?? new())
        {
            if (target.TryGetValue(name, out var property))
                WriteValue(property, value.GetType().GetProperty("Value")?.GetValue(value));
        }
    }

    public static T TryParseValue<T>(object value) => (T)ParseValue(value, typeof(T));

    private static void WriteValue(IPropertyValueViewModel property, object value)
    {
        // Writes through ValueWithoutTriggerEvent, found by reflection; a property view model
        // without it is left unchanged.
        var valueProperty = property.GetType().GetProperty("ValueWithoutTriggerEvent");
        valueProperty?.SetValue(property, ParseValue(value, valueProperty.PropertyType));
    }

    private static object ParseValue(object value, Type type)
    {
        // Null gives the type's default (0 for int), and a value already of the type is returned
        // as it is.
        if (value == null || type.IsInstanceOfType(value))
            return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
        try
        {
            // Other values go through JSON: a long 5 becomes int 5, but the string "5" throws for
            // int and falls through to the default.
            var json = value is JsonElement element ? element.GetRawText() : JsonSerializer.Serialize(value);
            return JsonSerializer.Deserialize(json, type);
        }
        catch (Exception)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}

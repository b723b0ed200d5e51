/*
 * Sets a named entry in a component's property dictionary from a JSON string and a runtime type
 * name. Reflection closes the generic ConvertTo and SetProperty over the resolved type, and any
 * failure is only written to the console.
 */
using System.Text.Json;
using TelvoFen.Components.Models.Component;


namespace SharedUI.Extensions
{
  public static class PropertyComponentExtension
  {
    public static void InvokeSetProperty(this PropertyComponentModel propertComponent, string propertyName, string value, string valueType)
    {
      try
      {
        // A null valueType means string, so value must be a quoted JSON string. An unresolvable
        // name gives a null type and throws, which is then caught.
        var t = Type.GetType(valueType ?? typeof(string).FullName);
        var obj = typeof(PropertyComponentExtension).GetMethod(nameof(ConvertTo)).MakeGenericMethod(t).Invoke(null, new object[] { value });
        typeof(PropertyComponentExtension).GetMethod(nameof(SetProperty)).MakeGenericMethod(t).Invoke(null, new object[] { propertComponent, propertyName, obj });
      }
      catch (Exception e)
      {
        Console.WriteLine(e);
      }
    }

    public static T? ConvertTo<T>(string value)
    {
      try
      {
        // Any parse failure returns default; for example, "abc" as int gives 0.
        return JsonSerializer.Deserialize<T>(value, new JsonSerializerOptions{ PropertyNamingPolicy = null });
      }
      catch (Exception)
      {
        return default;
      }
    }

    public static void SetProperty<T>(this PropertyComponentModel component, string propertyName, T value)
    {
      // An existing entry must hold the same T. Otherwise the cast yields null and the assignment
      // throws.
      if (component.Properties.ContainsKey(propertyName))
        (component.Properties[propertyName] as PropertyViewModel<T>).Value = value;
      else component.Properties.Add(propertyName, new PropertyViewModel<T>(propertyName, value));
    }

  }
}

/*
 * Turns stored page-component records into the view-model tree used for rendering. Map walks the
 * component tree. For each node's own fields it uses the implicit conversion, then it recurses
 * into Children. The conversion builds a property dictionary through ToProperty, which keeps only
 * the properties that fit the component's language. ToProperty relies on GetValue, which uses
 * reflection to create a typed property view model for each entry and has SetValueAs fill it from
 * JSON. A failure inside GetValue is logged and gives a null entry instead of stopping the
 * conversion.
 */
using TelvoFen.Components.Models.Component;
using TelvoFen.Components.ViewModels;
using System.ComponentModel;
using System.Reflection;
using System.Text.Json;

namespace TelvoFen.Shared.Models
{
    public class ComponentsModel
    {
        public string ParentId { get; set; }
        public string Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string CssClass { get; set; }
        public string CssCode { get; set; }
        public string Language { get; set; }
        public string Animation { get; set; }
        public bool IsVisible { get; set; }
        public int SortOrder { get; set; }
        public List<ComponentPropertyModel> Properties { get; set; }
        public List<ComponentsModel> Children { get; set; }

        /// <summary>
        /// Copies only the node's own fields: Children, Name, CssCode and SortOrder are not set
        /// here, so use Map when the subtree is needed. A non-null component with null Properties
        /// throws from ToProperty.
        /// </summary>
        public static implicit operator PropertyComponentModel(ComponentsModel component)
        {
            if (component == null) return null;

            return new PropertyComponentModel()
            {
                Animation = component.Animation,
                CssClass = component.CssClass,
                Id = component.Id,
                IsVisible = component.IsVisible,
                ParentId = component.ParentId,
                Type = component.Type,
                Properties = ToProperty(component.Properties, component.Language),
            };
        }

        public static PropertyComponentModel Map(ComponentsModel component)
        {
            if (component == null) return null;

            var mapped = (PropertyComponentModel)component;

            // A null or empty Children list yields an empty list, so mapped nodes never carry null
            // Children; each child is converted recursively through Map.
            mapped.Children = component.Children?.Any() == true ? component.Children.Select<ComponentsModel, IComponentViewModel>(_c => Map(_c)).ToList() : [];

            return mapped;
        }

        private static Dictionary<string, IPropertyValueViewModel> ToProperty(List<ComponentPropertyModel> properties, string language)
        {
            // Keeps every non-multi-language property plus the multi-language ones whose Language
            // matches, ignoring case. For example, with language "es", the inputs Title(en),
            // Title(ES) and Color give {Title: the ES value, Color}. Two kept entries with the
            // same PropertyName make ToDictionary throw.
            var datos = properties.Where(p => !p.IsMultiLanguage || (p.IsMultiLanguage && p.Language?.Equals(language, StringComparison.InvariantCultureIgnoreCase) == true)).ToDictionary(p => p.PropertyName, p => GetValue(p));

            return datos;
        }

        public static IPropertyValueViewModel GetValue(ComponentPropertyModel p)
        {
            IPropertyValueViewModel result = null;

            try
            {
                // Dynamic property reference
                var genTypeModel = typeof(PropertyViewModel<>);
                // A null ValueType falls back to string. A name that does not resolve gives null,
                // which makes MakeGenericType throw into the catch below.
                var valueType = System.Type.GetType(p.ValueType ?? typeof(string).FullName);

                // Creation instance of instance of non-open generic type       
                var constructorType = genTypeModel.MakeGenericType(valueType);

                //Modo de uso de la funcion estatica SetValueAs
                var setValue = typeof(ComponentsModel).GetMethod(nameof(SetValueAs));
                var genericSetValue = setValue.MakeGenericMethod(valueType);
                // Requires PropertyViewModel<T> to have a constructor that takes the property
                // name.
                var _object = Activator.CreateInstance(constructorType, p.PropertyName);

                //Parametros de la funcion estatica          
                object[] genericParameters = [p, valueType, _object];


                genericSetValue.Invoke(null, genericParameters);//ejecutar la funcion estatica

                result = (IPropertyValueViewModel)_object;//Retorno

            }
            catch (Exception ex)
            {
                Console.WriteLine($"Unable to create property '{p.PropertyName}' with value type '{p.ValueType}': {ex}");
            }

            return result;
        }

        public static void SetValueAs<T>(ComponentPropertyModel property, Type type, IPropertyValueViewModel<T> propertyValue)
        {
            try
            {
                var propertyConverter = TypeDescriptor.GetConverter(type);
                // Value is parsed as JSON, so a string value must include its JSON quotes, while a
                // System.Int32 value of 42 is written as 42. Invalid or null input is swallowed
                // and leaves Value at its default.
                var value = JsonSerializer.Deserialize<T>(property.Value, new JsonSerializerOptions() { PropertyNamingPolicy = null });

                if (propertyConverter != null)
                {
                    propertyValue.Value = value;
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}

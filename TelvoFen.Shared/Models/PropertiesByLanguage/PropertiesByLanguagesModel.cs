/*
 * The value of a text property in the user's language (for example the delivery conditions).
 */
namespace TelvoFen.Shared.Models.PropertiesByLanguage
{
    public class PropertiesByLanguagesModel
    {
        public string PropertyValue { get; set; }
    }
}

/*
 * Kinds of text properties, whose names prefix their local storage keys.
 */
namespace TelvoFen.Shared.Models.PropertiesByLanguage
{
    public enum TypePropertyVariables
    {
        DeliveryConditions
    }
}

/*
 * Contract for loading resources asynchronously, optionally per language, and for looking up
 * strings by key with an optional default.
 */
namespace TelvoFen.Components.Services;

public interface ILocalizationService
{

    string GetString(string resource, string defaultValue = null);

    Task LoadResourcesAsync(string language = null);
}

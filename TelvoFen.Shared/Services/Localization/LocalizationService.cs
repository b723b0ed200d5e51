/*
 * Loads per-language text tables from JSON files embedded in the assembly and looks strings up by
 * key. LoadResourcesAsync must run for the current business language before lookups find anything,
 * and each table is read once and kept in a static cache shared by all instances. The static
 * GetString lets code without an instance read the same cache, using the business settings stored
 * by the most recent constructor call.
 */
using TelvoFen.Components.Services;
using TelvoFen.Shared.ViewModels;
using System.Reflection;
using System.Resources;
using System.IO;
using System;
using System.Text.Json;
using TelvoFen.Shared.Utils;

namespace TelvoFen.Shared.Services.Localization
{
    public  class LocalizationService : ILocalizationService
    {
        private static IBusinessSettings _businessSettings;
        public LocalizationService(IBusinessSettings businessSettings)
        {
            _businessSettings = businessSettings;
        }

        public async Task LoadResourcesAsync(string language = null)
        {
            language = language ?? _businessSettings.Language;

            // A null language, when the settings also give null, makes ContainsKey throw
            // ArgumentNullException.
            if (!_resourceCache.ContainsKey(language))
            {
                // Language "es" gives resources-es.json, and an empty language gives
                // resources.json.
                var resourceFile = $"resources{(!string.IsNullOrEmpty(language) ? $"-{language}" : string.Empty)}.json";

               var resource = LoadEmbeddedResource<Dictionary<string, string>>(resourceFile) ;

                _resourceCache[language] = resource;
            }
        }

        public  string GetString(string resource, string defaultValue = null)
        {
            try
            {
                // A missing language table or key throws KeyNotFoundException, caught below, so
                // both return defaultValue, as does a null value in the table.
                return _resourceCache[_businessSettings.Language][resource] ?? defaultValue;
            }
            catch (Exception ex)
            {
                return defaultValue;
            }

        }

        public static string GetString(string resource)
        {
            try
            {
                return _resourceCache[_businessSettings.Language][resource];
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static T LoadEmbeddedResource<T>(string resourceName)
        {
            var resourceFullName = "TelvoFen.Shared.LocalizationResources." + resourceName;

            Assembly assembly = Assembly.Load("TelvoFen.Shared");

            using (Stream stream = assembly.GetManifestResourceStream(resourceFullName))
            {
                // A missing resource throws here; LoadResourcesAsync does not catch it, so nothing
                // is cached for that language.
                if (stream == null)
                    throw new InvalidOperationException($"Resource '{resourceName}' not found in assembly '{assembly.FullName}'.");

                using (StreamReader reader = new StreamReader(stream))
                {
                    string content = reader.ReadToEnd();


                    return JsonSerializer.Deserialize<T>(content);
                }
            }
        }

        static Dictionary<string, Dictionary<string, string>> _resourceCache = new();


    }



}

/*
 * Adds or replaces a dictionary entry and returns the value, so the call can be used inline.
 */
using System.Collections.Generic;

namespace TelvoFen.Shared.Extensions
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// A null dictionary is tolerated: nothing is stored, but the value is still returned.
        /// </summary>
        public static T2 Upsert<T1, T2>(this IDictionary<T1, T2> dictionary, T1 key, T2 value) 
        {
            if (dictionary == null)
                return value;

            if (dictionary.ContainsKey(key))
                dictionary[key] = value;
            else
                dictionary.Add(key, value);
            
            return value;
        }
    }
}

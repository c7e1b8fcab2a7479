/*
 * Two extension methods that copy key/value pairs into a fresh Dictionary one entry at a time with
 * Add, so a repeated key throws ArgumentException instead of overwriting the earlier entry.
 */
using System.Collections.Generic;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    /// <summary>
    /// Provides helper methods for working with dictionaries.
    /// </summary>
    public static class DictionaryHelper
    {
        public static Dictionary<TKey, object> CastKey<TKey>(this IDictionary<object, object> origin)
        {
            var newList = new Dictionary<TKey, object>();
            foreach (var keyValuePair in origin)
            {
                // The (TKey) cast unboxes each object key: a key of another type throws
                // InvalidCastException, and a null key with a value-type TKey throws
                // NullReferenceException.
                newList.Add((TKey)keyValuePair.Key, keyValuePair.Value);
            }

            return newList;
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
        {
            var newDict = new Dictionary<TKey, TValue>();

            foreach (var keyValuePair in keyValuePairs)
            {
                newDict.Add(keyValuePair.Key, keyValuePair.Value);
            }

            return newDict;
        }
    }
}

/*
 * Extension methods that recognise dictionary-like setting values and split them into parallel key
 * and value lists. IsDictionary decides whether an object qualifies. GetKeys and GetValues then
 * read the Key or Value part of each entry, directly for an IDictionary and by reflection for
 * KeyValuePair items.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Reads setting values that are dictionaries (an IDictionary, a sequence of KeyValuePair, or a
    /// single KeyValuePair) as key and value lists, so batched changes of one setting can be merged.
    /// </summary>
    internal static class ObjectDictionaryExtensions
    {
        public static bool IsDictionary(this object value)
        {
            if (value == null)
                return false;
            if (value is IDictionary || IsKeyValuePair(value.GetType()))
                return true;
            foreach (var type in value.GetType().GetInterfaces())
            {
                // Catches generic sequences, such as a List of KeyValuePair, that do not implement
                // IDictionary.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                    && IsKeyValuePair(type.GetGenericArguments()[0]))
                    return true;
            }
            return false;
        }

        public static List<object> GetKeys(this object value)
        {
            return GetPart(value, "Key");
        }

        public static List<object> GetValues(this object value)
        {
            return GetPart(value, "Value");
        }

        private static bool IsKeyValuePair(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>);
        }

        /// <summary>
        /// Expects a value that IsDictionary accepts; other values fail at the IEnumerable cast or
        /// at the property lookup. Keys and values come out in enumeration order, so index i of
        /// both lists is one entry of an unchanged object: {a:1, b:2} gives [a, b] and [1, 2].
        /// </summary>
        private static List<object> GetPart(object value, string part)
        {
            var result = new List<object>();
            var dictionary = value as IDictionary;
            if (dictionary != null)
            {
                foreach (DictionaryEntry entry in dictionary)
                    result.Add(part == "Key" ? entry.Key : entry.Value);
                return result;
            }
            if (IsKeyValuePair(value.GetType()))
            {
                result.Add(value.GetType().GetProperty(part).GetValue(value, null));
                return result;
            }
            foreach (var item in (IEnumerable)value)
                result.Add(item.GetType().GetProperty(part).GetValue(item, null));
            return result;
        }
    }
}

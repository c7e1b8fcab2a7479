/*
 * Looks up display strings for the values of enum T from a resource type, building a
 * value-to-string cache on the first GetString call. Each key is "Enum" plus the enum's type name
 * plus the value's name. Every defined value gets an entry: a missing or empty resource yields a
 * "Not translated" text, and a lookup that throws yields a "No resource available" text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

namespace IxbeVel.Audiometry.Interface
{
    public class EnumResourceProvider<T>
    {
        private Type _resourceType;
        /// <summary>
        /// Null until EnsureResources fills it; after that it is never rebuilt.
        /// </summary>
        private Dictionary<T, string> _resourceStrings;
        /// <summary>
        /// For Intensity.IntensityUnit.A the key is "EnumIntensityUnitA", since the type name of a
        /// nested enum excludes its outer class.
        /// </summary>
        private const string prefix = "Enum";

        public EnumResourceProvider(Type resourceType)
        {
            _resourceType = resourceType;
        }

        public string GetString(T value)
        {
            // ReSharper disable once ExceptionNotDocumented
            EnsureResources();
            // A value that Enum.GetValues does not list, such as a cast integer outside the enum,
            // raises KeyNotFoundException.
            return _resourceStrings[value];
        }

        private void EnsureResources()
        {
            if (_resourceStrings == null)
            {
                Type enumType = typeof(T);
                ResourceManager resManager = new ResourceManager(_resourceType);
                // Enum.GetValues throws ArgumentException when T is not an enum type.
                IEnumerable<T> allValues = Enum.GetValues(enumType).Cast<T>();
                _resourceStrings = new Dictionary<T, string>();
                string enumName = enumType.Name;
                foreach (T type in allValues)
                {
                    // A value with several names (an alias) comes once per name; its first entry
                    // stands.
                    if (_resourceStrings.ContainsKey(type))
                    {
                        continue;
                    }
                    try
                    {
                        // ReSharper disable once ExceptionNotDocumented
                        string resourceString = resManager.GetString(prefix + enumName + type.ToString());
                        // ResourceManager.GetString returns null for a name that has no resource.
                        // For IntensityUnit.A with no such entry, the text becomes "Not translated
                        // IntensityUnit.A".
                        if (String.IsNullOrEmpty(resourceString))
                        {
                            resourceString = "Not translated " + enumName + "." + type.ToString();
                        }
                        _resourceStrings.Add(type, resourceString);
                    }
                    catch // ReSharper disable once EmptyGeneralCatchClause
                    {
                        // Reached when the lookup itself throws, for example when no resources are
                        // found for the resource type.
                        _resourceStrings.Add(type, "No resource available " + enumName + "." + type.ToString());
                    }
                }
            }
        }
    }
}

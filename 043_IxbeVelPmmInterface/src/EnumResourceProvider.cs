namespace IxbeVel.Pmm.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Resources;

    /// <summary>
    /// Resourceproviderclass for Enumeration values
    /// </summary>
    /// <typeparam name="T">Enum Type which UI String is needed</typeparam>
    public class EnumResourceProvider<T>
    {
        /// <summary>
        /// The prefix for the resource ids
        /// </summary>
        private const string PREFIX = "Enum";

        /// <summary>
        /// The type of the resource handler
        /// </summary>
        private Type _resourceType;

        /// <summary>
        /// The enum resources
        /// </summary>
        private Dictionary<T, string> _resourceStrings;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnumResourceProvider{T}" /> class.
        /// </summary>
        /// <param name="resourceType">The resource Type.</param>
        public EnumResourceProvider(Type resourceType)
        {
            _resourceType = resourceType;
        }

        /// <summary>
        /// Get the User Interaction String from ressource.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The String from the Enum Resource or the name of the value if not available</returns>
        public string GetString(T value)
        {
            EnsureResources();
            // A value that is not a defined member, such as a cast integer, has no entry and
            // throws KeyNotFoundException.
            return _resourceStrings[value];
        }

        /// <summary>
        /// Ensures the resources are there and, if not, loads them all
        /// </summary>
        private void EnsureResources()
        {
            // The table is built once on first use and kept; later resource changes or culture
            // switches do not refresh it.
            if (_resourceStrings == null)
            {
                var type = typeof(T);
                var enumResourceManager = new ResourceManager(_resourceType);
                // Enum.GetValues yields one entry per defined member, so aliases that share a
                // numeric value come once per name; the loop keeps the first entry.
                IEnumerable<T> availableStates = Enum.GetValues(type).Cast<T>();
                _resourceStrings = new Dictionary<T, string>();

                var typeName = type.Name;
                foreach (var state in availableStates)
                {
                    if (_resourceStrings.ContainsKey(state))
                    {
                        continue;
                    }

                    try
                    {
                        // A resource key is "Enum" + type name + member name, for example
                        // EnumEarLeft for Ear.Left.
                        var resourceId = PREFIX + typeName + state.ToString();
                        var resource = enumResourceManager.GetString(resourceId);

                        // A missing or empty translation still gets an entry, so GetString never
                        // fails for a defined member.
                        if (string.IsNullOrEmpty(resource))
                        {
                            resource = "Not translated " + typeName + "." + state.ToString();
                        }
                        
                        _resourceStrings.Add(state, resource);
                    }
                    catch
                    {
                        // Any exception from the lookup lands here.
                        _resourceStrings.Add(state, "No resource available " + typeName + "." + state.ToString());
                    }
                }
            }
        }
    }
}

using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System;
using System.Reflection;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Helper class used to access the MethodBase and PropertyInfo.
    /// </summary>
    public class PropertyHelper
    {   
        /// <summary>
        /// Get the property info for the provided type and property name. 
        /// </summary>
        /// <param name="type">Type of object with the prooperty.</param>
        /// <param name="name">Name of property.</param>
        /// <returns>The associated property info.</returns> 
        private static PropertyInfo GetPropertyInfo(Type type, string name)
        {
            return type.GetProperty(name);
        }

        /// <summary>
        /// Gets the id from the property attribute.
        /// </summary>
        /// <typeparam name="T">Type of id.</typeparam>
        /// <param name="propertyInfo">Property Info to inspect.</param>
        /// <returns>The id or null.</returns> 
        private static T? GetId<T>(PropertyInfo propertyInfo) where T : struct
        {
            // Only attributes declared on the property itself are read, because inherit is false.
            // An override that drops the attribute therefore yields null.
            object[] attributes = propertyInfo.GetCustomAttributes(typeof(PropertyIdAttribute), false);
            if (attributes.Length > 0)
            {
                // Only the first PropertyId attribute counts, and the cast assumes it implements
                // IPropertyId of the same T the caller asked for.
                IPropertyId<T> result = (IPropertyId<T>)attributes[0];
                return result.Id;
            }
            // A property without the attribute yields null. The getters and setters then pass a
            // null id on to GetPropertyValue and SetPropertyValue.
            return null;
        }

        /// <summary>
        /// Gets the id from the property attribute.
        /// </summary>
        /// <typeparam name="T">Type of id.</typeparam>
        /// <param name="methodBase">MethodBase to inspect.</param>
        /// <returns>The id or null.</returns>
        public static T? GetId<T>(MethodBase methodBase) where T : struct
        {
            // Remove(0, 4) drops the four-character "get_" or "set_" prefix of an accessor name,
            // so "get_Width" becomes "Width". A name shorter than four characters throws.
            string propertyName = methodBase.Name.Remove(0, 4);
            // type.GetProperty looks up public properties by exact name. When there is no match,
            // the PropertyInfo is null and the private GetId overload then throws.
            return GetId<T>(GetPropertyInfo(methodBase.DeclaringType, propertyName));
        }

        /// <summary>
        /// Gets the ConfigurationId from the property attribute (the form the option classes call).
        /// </summary>
        /// <param name="methodBase">MethodBase to inspect.</param>
        /// <returns>The id or null.</returns>
        public static ConfigurationId? GetId(MethodBase methodBase)
        {
            return GetId<ConfigurationId>(methodBase);
        }

        /// <summary>
        /// Gets the property name from the method base.
        /// </summary>
        /// <param name="methodBase">Method Base that contains the property</param>
        /// <returns>Name of property.</returns>
        public static string GetPropertyName(MethodBase methodBase)
        {
            // Like GetId, this assumes an accessor name with a four-character prefix such as
            // "set_Height", which gives "Height".
            return methodBase.Name.Remove(0, 4);
        }
    }

    /// <summary>
    /// Used to identify properties in bulk read and write messages.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyIdAttribute : Attribute, IPropertyId<ConfigurationId>
    {
        /// <summary>
        /// Gets the id for the property.
        /// </summary>
        public ConfigurationId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the PropertyIdAttribute class.
        /// </summary>
        /// <param name="id">Property id.</param>
        public PropertyIdAttribute(ConfigurationId id)
        {
            Id = id;
        }
    }
}

using System;
using System.Reflection;
using System.Collections.Generic;

using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;
using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;
using IxbeVel.Immittance.ViewOptions.Interface.Decay;
using IxbeVel.Immittance.ViewOptions.Interface.ETFP;
using IxbeVel.Immittance.ViewOptions.Interface.General;
using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;
using IxbeVel.Immittance.ViewOptions.Interface.Monitor;
using IxbeVel.Immittance.ViewOptions.Interface.Threshold;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;


namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Helper class that defines methods for determining and fetching IDs and names of class properties.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Maps a <see cref="PropertyId"/> to an <see cref="Attribute"/>.
        /// </summary>
        private static readonly Dictionary<Type, Type> AttributeTypeDictionary = new Dictionary<Type, Type>
            {
                { typeof(ConfigurationSettingId),            typeof(ConfigurationSettingPropertyIdAttribute) },
                { typeof(GeneralMeasurementSettingId),       typeof(GeneralMsPropertyIdAttribute) },
                { typeof(TympMeasurementSettingId),          typeof(TympMsPropertyIdAttribute) },
                { typeof(ManualTympMeasurementSettingId),    typeof(ManualTympMsPropertyIdAttribute) },
                {typeof(ReflexScreeningMeasurementSettingId), typeof(ReflexScreeningMsPropertyIdAttribute)},
                {typeof(ReflexThresholdMeasurementSettingId), typeof(ReflexThresholdMsPropertyIdAttribute)},
                {typeof(ReflexDecayMeasurementSettingId),     typeof(ReflexDecayMsPropertyIdAttribute)},
                {typeof(ETFPMeasurementSettingId),            typeof(ETFPPropertyIdAttribute) },
                { typeof(GeneralViewOptionId),               typeof(GeneralVoPropertyIdAttribute) },
                {typeof(TympScreeningViewOptionId),          typeof(TympScreeningVoPropertyIdAttribute)},
                {typeof(ManualTympViewOptionId),               typeof(ManualTympVoPropertyIdAttribute) },
                {typeof(ReflexThresholdViewOptionId),           typeof(ReflexThresholdVoPropertyIdAttribute)},
                {typeof(ReflexDecayViewOptionId),               typeof(ReflexDecayVoPropertyIdAttribute)},
                {typeof(MonitorViewOptionId),                  typeof(MonitorVoPropertyIdAttribute)},
                {typeof(ETFPViewOptionId),                     typeof(ETFPVoPropertyIdAttribute)}
            };

        /// <summary>
        /// Only a public instance or static property with exactly this name is found; otherwise the
        /// result is null.
        /// </summary>
        private static PropertyInfo GetPropertyInfo(Type type, string name)
        {
            return type.GetProperty(name);
        }

        /// <summary>
        /// Gets the <see cref="PropertyId"/> of a given property.
        /// </summary>
        /// <typeparam name="T"><see cref="PropertyId"/> to get.</typeparam>
        /// <param name="methodBase">Property accessor to retrieve the <see cref="PropertyId"/> from.</param>
        /// <returns>The <see cref="PropertyId"/> of the given property.</returns>
        public static T GetId<T>(this MethodBase methodBase) where T : struct
        {
            // Drops the four-character accessor prefix, so "get_Foo" or "set_Foo" becomes "Foo";
            // this only works when called from a property accessor.
            string name = methodBase.Name.Remove(0, 4);
            return GetId<T>(GetPropertyInfo(methodBase.DeclaringType, name));
        }

        /// <summary>
        /// Gets the <see cref="PropertyId"/> of a given property.
        /// </summary>
        /// <typeparam name="T"><see cref="PropertyId"/> to get.</typeparam>
        /// <param name="propertyInfo">Property to retrieve the <see cref="PropertyId"/> from.</param>
        /// <returns>The <see cref="PropertyId"/> of the given property.</returns>
        private static T GetId<T>(PropertyInfo propertyInfo) where T : struct
        {
            Type attributeType;
            
            // The type parameter must be one of the id enums listed in the table, or a
            // KeyNotFoundException is thrown.
            if (!AttributeTypeDictionary.TryGetValue(typeof(T), out attributeType))
            {
                throw new KeyNotFoundException("PropertyHelper says: I could not find the type [" + typeof(T)
                                               + "] in AttributeTypeDictionary.");
            }

            // Inherited attributes are ignored, so a property overridden without its own id
            // attribute has no id.
            object[] attributes = propertyInfo.GetCustomAttributes(attributeType, false);

            if (attributes.Length > 0)
            {
                // If a property carries more than one such attribute, only the first one returned
                // is used.
                return ((IPropertyId<T>)attributes[0]).Id;
            }

            // Thrown when the property has no id attribute of the expected kind.
            throw new ArgumentException("PropertyHelper says: No propertyIds found");
        }

        /// <summary>
        /// Gets the name of the property whose accessor is being executed.
        /// </summary>
        /// <returns>The name of the property.</returns>
        public static string GetPropertyName(MethodBase methodBase)
        {
            // Uses the same four-character accessor prefix rule as GetId.
            return methodBase.Name.Remove(0, 4);
        }
    }
}

/*
 * Defines three property-only attributes, each carrying one id: a reflex screening measurement
 * setting, a reflex threshold measurement setting or a configuration setting. Each exposes that id
 * through IPropertyId of its id type. Option classes such as ReflexScreeningStartLevels tag their
 * properties with these attributes to pair each property with its setting.
 */
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Immittance2.Configuration.Converters;
using System;
using BriteMex.Utility;

// ReSharper disable once CheckNamespace
namespace BriteMex.Plugin.Immittance2.Configuration
{
    #region Property ID Attributes

    [AttributeUsage(AttributeTargets.Property)]
    public class ReflexScreeningMsPropertyIdAttribute : Attribute, IPropertyId<ReflexScreeningMeasurementSettingId>
    {
        /// <summary>
        /// Set only by the constructor, so the id cannot change after the attribute is applied.
        /// </summary>
        public ReflexScreeningMeasurementSettingId Id { get; private set; }

        public ReflexScreeningMsPropertyIdAttribute(ReflexScreeningMeasurementSettingId id)
        {
            Id = id;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ReflexThresholdMsPropertyIdAttribute : Attribute, IPropertyId<ReflexThresholdMeasurementSettingId>
    {
        public ReflexThresholdMeasurementSettingId Id { get; private set; }

        public ReflexThresholdMsPropertyIdAttribute(ReflexThresholdMeasurementSettingId id)
        {
            Id = id;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ConfigurationSettingPropertyIdAttribute : Attribute,
        IPropertyId<ConfigurationSettingId>
    {
        public ConfigurationSettingId Id { get; private set; }
        public ConfigurationSettingPropertyIdAttribute(ConfigurationSettingId id)
        {
            Id = id;
        }
    }

    #endregion

}

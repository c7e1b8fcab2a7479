using System;

using IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Manual Tymp properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManualTympMsPropertyIdAttribute : Attribute, IPropertyId<ManualTympMeasurementSettingId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ManualTympMeasurementSettingId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualTympMsPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ManualTympMsPropertyIdAttribute(ManualTympMeasurementSettingId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // manual tymp measurement setting.
            Id = id;
        }
    }
}

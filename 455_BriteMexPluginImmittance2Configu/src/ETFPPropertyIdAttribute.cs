using System;

using IxbeVel.Immittance.MeasurementSettings.Interface;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about ETFP Measurement Setting properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ETFPPropertyIdAttribute : Attribute, IPropertyId<ETFPMeasurementSettingId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ETFPMeasurementSettingId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ETFPPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ETFPPropertyIdAttribute(ETFPMeasurementSettingId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // ETFP measurement setting.
            Id = id;
        }
    }
}

using System;

using IxbeVel.Immittance.MeasurementSettings.Interface;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings about General Measurement Setting properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GeneralMsPropertyIdAttribute : Attribute, IPropertyId<GeneralMeasurementSettingId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public GeneralMeasurementSettingId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralMsPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public GeneralMsPropertyIdAttribute(GeneralMeasurementSettingId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // general measurement setting.
            Id = id;
        }
    }
}

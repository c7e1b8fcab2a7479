using System;

using IxbeVel.Immittance.MeasurementSettings.Interface;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Reflex Decay Measurement Setting properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReflexDecayMsPropertyIdAttribute : Attribute, IPropertyId<ReflexDecayMeasurementSettingId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ReflexDecayMeasurementSettingId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflexDecayMsPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ReflexDecayMsPropertyIdAttribute(ReflexDecayMeasurementSettingId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // reflex decay measurement setting.
            Id = id;
        }
    }
}

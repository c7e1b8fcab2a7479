using System;

using IxbeVel.Immittance.MeasurementSettings.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface.Tymp;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Tymp properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TympMsPropertyIdAttribute : Attribute, IPropertyId<TympMeasurementSettingId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public TympMeasurementSettingId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TympMsPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public TympMsPropertyIdAttribute(TympMeasurementSettingId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // tymp measurement setting.
            Id = id;
        }
    }
}

using System;

using IxbeVel.Immittance.ViewOptions.Interface.Threshold;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Reflex Threshold View Option properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReflexThresholdVoPropertyIdAttribute : Attribute, IPropertyId<ReflexThresholdViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ReflexThresholdViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflexThresholdVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ReflexThresholdVoPropertyIdAttribute(ReflexThresholdViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // reflex threshold view option.
            Id = id;
        }
    }
}

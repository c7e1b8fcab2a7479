using System;

using IxbeVel.Immittance.ViewOptions.Interface.Decay;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Reflex Decay View Option properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ReflexDecayVoPropertyIdAttribute : Attribute, IPropertyId<ReflexDecayViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ReflexDecayViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReflexDecayVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ReflexDecayVoPropertyIdAttribute(ReflexDecayViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // reflex decay view option.
            Id = id;
        }
    }
}

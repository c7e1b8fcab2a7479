using System;

using IxbeVel.Immittance.ViewOptions.Interface.TympScreening;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Tymp Screening View Option properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TympScreeningVoPropertyIdAttribute : Attribute, IPropertyId<TympScreeningViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public TympScreeningViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TympScreeningVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public TympScreeningVoPropertyIdAttribute(TympScreeningViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // tymp screening view option.
            Id = id;
        }
    }
}

using System;

using IxbeVel.Immittance.ViewOptions.Interface.ETFP;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about ETFP View Option properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ETFPVoPropertyIdAttribute : Attribute, IPropertyId<ETFPViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ETFPViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ETFPVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ETFPVoPropertyIdAttribute(ETFPViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // ETFP view option.
            Id = id;
        }
    }
}

using System;

using IxbeVel.Immittance.ViewOptions.Interface.ManualTymp;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Manual Tymp properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ManualTympVoPropertyIdAttribute : Attribute, IPropertyId<ManualTympViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public ManualTympViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManualTympVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public ManualTympVoPropertyIdAttribute(ManualTympViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // manual tymp view option.
            Id = id;
        }
    }
}

using System;

using IxbeVel.Immittance.ViewOptions.Interface.General;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about General View Option properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GeneralVoPropertyIdAttribute : Attribute, IPropertyId<GeneralViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public GeneralViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public GeneralVoPropertyIdAttribute(GeneralViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // general view option.
            Id = id;
        }
    }
}

using System;

using IxbeVel.Immittance.ViewOptions.Interface.Monitor;



namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// An attribute for settings information about Monitor View Option properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MonitorVoPropertyIdAttribute : Attribute, IPropertyId<MonitorViewOptionId>
    {
        /// <summary>
        /// Gets the property information of the associated property.
        /// </summary>
        public MonitorViewOptionId Id { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MonitorVoPropertyIdAttribute"/> class.
        /// </summary>
        /// <param name="id">Property information of the associated property.</param>
        public MonitorVoPropertyIdAttribute(MonitorViewOptionId id)
        {
            // The id is fixed at construction; PropertyHelper reads it to tie a property to its
            // monitor view option.
            Id = id;
        }
    }
}

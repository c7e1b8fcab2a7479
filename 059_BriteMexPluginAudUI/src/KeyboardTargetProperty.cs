namespace BriteMex.Plugin.Aud.UI
{
    using System;

    /// <summary>
    /// Implements a structure used to store and access gui input control's 
    /// keyboard property.
    /// </summary>
    public struct KeyboardTargetProperty
    {
        /// <summary>
        /// Initializes the structure.
        /// </summary>
        /// <param name="id">Identifier of the property.</param>
        /// <param name="type">The type of the property.</param>
        public KeyboardTargetProperty(KeyboardTargetPropertyId id, 
            Type type)
        {
            // Pairs a property identifier with the runtime type that its value is expected to
            // have.
            Id = id;
            Type = type;
        }

        /// <summary>
        /// Gets the identifier of the property.
        /// </summary>
        public KeyboardTargetPropertyId Id { get; }

        /// <summary>
        /// Gets the type of the property.
        /// </summary>
        public Type Type { get; }
    }
}

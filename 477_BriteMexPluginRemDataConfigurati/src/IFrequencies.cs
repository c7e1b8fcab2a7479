namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;

    /// <summary>
    /// Interface for the Frequencies section.
    /// </summary>
    public interface IFrequencies
    {
        /// <summary>
        /// Gets the length.
        /// </summary>
        /// <value>The length.</value>
        int length { get; }

        /// <summary>
        /// Gets the <see cref="Int32"/> at the specified index.
        /// </summary>
        int this[int index] { get; }
    }

}

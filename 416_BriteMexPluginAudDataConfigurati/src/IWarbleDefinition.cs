namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The warble definition interface.
    /// </summary>
    public interface IWarbleDefinition
    {
        /// <summary>
        /// Gets or sets the definition of the warble depth.
        /// </summary>
        /// <value>
        /// The warble depth.
        /// </value>
        int WarbleDepth { get; set; }
        /// <summary>
        /// Gets or sets the definition of the warble rate.
        /// </summary>
        /// <value>
        /// The warble rate.
        /// </value>
        int WarbleRate { get; set; }
    }
}

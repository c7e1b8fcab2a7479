namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// VisualReinforcementAudiometryConfiguration
    /// </summary>
    public interface IVraConfiguration
    {
        /// <summary>
        /// Gets or sets the movment pattern
        /// </summary>
        int Pattern { get; set; }

        /// <summary>
        /// Gets or sets the movment effect
        /// </summary>
        int Effect { get; set; }
    }
}

using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The tinnitus measurement options
    /// </summary>
    public interface ITinnitusMeasurementSettings : IBaseMeasurementOptions, ICloneable
    {
        /// <summary>
        /// Gets or sets the level step size.
        /// </summary>
        /// <value>
        /// The level step size.
        /// </value>
        StepSize LevelStepSize { get; set; }
        /// <summary>
        /// Gets or sets the selected signal.
        /// </summary>
        /// <value>
        /// The signal.
        /// </value>
        Signal Signal { get; set; }
        /// <summary>
        /// Gets or sets the selected frequency resolution.
        /// </summary>
        /// <value>
        /// The frequency resolution.
        /// </value>
        FrequencyResolution FrequencyResolution { get; set; }
        /// <summary>
        /// Gets or sets the pulsed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if pulsed; otherwise, <c>false</c>.
        /// </value>
        bool Pulsed { get; set; }
    }
}

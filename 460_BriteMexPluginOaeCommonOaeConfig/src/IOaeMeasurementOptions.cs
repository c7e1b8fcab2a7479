#region Using directives

using BriteMex.Plugin.Oae.Common.Types;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Interfaces for the measurement options.
    /// </summary>
    public interface IOaeMeasurementOptions
    {
        /// <summary>
        /// Gets or sets the F2 F1 ratio.
        /// </summary>
        /// <value>The F2 F1 ratio.</value>
        double F2F1Ratio { get; set; }

        /// <summary>
        /// Gets the number of sweeps to measure.
        /// </summary>
        /// <value>The sweeps.</value>
        int Sweeps { get; }

        /// <summary>
        /// Gets or sets the number of blocks to measure within one sweep.
        /// </summary>
        /// <value>The blocks.</value>
        int Blocks { get; set; }

        /// <summary>
        /// Gets or sets the number of sweeps within a block.
        /// </summary>
        /// <value>The sweeps per block.</value>
        int SweepsPerBlock { get; set; }

        /// <summary>
        /// Gets or sets the number of retries.
        /// </summary>
        /// <value>The retry.</value>
        int Retry { get; set; }

        /// <summary>
        /// Gets or sets the settings for the stimulus correction.
        /// </summary>
        /// <value>The stimulus correction.</value>
        StimulusCorrection StimulusCorrection { get; set; }

        /// <summary>
        /// Gets or sets the level for rejecting values due to background noise
        /// </summary>
        double NoiseRejectLevel { get; set; }

        /// <summary>
        /// Gets or sets the maximum level correction.
        /// </summary>
        /// <value>The max level correction.</value>
        double MaxLevelCorrection { get; set; }

        /// <summary>
        /// Gets or sets the stimulus correction for TEOAE and SEOAE.
        /// </summary>
        /// <value>The te se stimulus correction.</value>
        TeSeStimulusCorrection TeSeStimulusCorrection { get; set; }

        /// <summary>
        /// Gets or sets the max level correction for TEOAE and SEOAE.
        /// </summary>
        /// <value>The max level correction.</value>
        int TeSeMaxLevelCorrection
        {
            // An integer, unlike the double MaxLevelCorrection that is used for DPOAE.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the level for rejecting values due to an artifact
        /// </summary>
        double ArtifactRejectLevel { get; set; }

        /// <summary>
        /// Gets or sets the click duration.
        /// </summary>
        int ClickDuration { get; set; }

        /// <summary>
        /// Gets or sets the measurement refresh rate in Hz.
        /// </summary>
        double MeasurementRefreshRate { get; set; }
    }
}

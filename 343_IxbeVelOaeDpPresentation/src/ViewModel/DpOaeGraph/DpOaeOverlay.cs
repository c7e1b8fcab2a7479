/*
 * Lists the items of a DP-OAE graph's data overlay selection. The EnumDisplay attribute captions
 * the whole enum, and each member's Description attribute gives its label.
 */
using System.ComponentModel;
using NorsaVel.DataModel.Attributes;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpOaeGraph
{
    /// <summary>
    ///     This enum is used to check the overlay selection
    /// </summary>
    [EnumDisplay("Dp Data Selection")]
    public enum DpOaeOverlay
    {
        /// <summary>
        /// Labelled as DP magnitudes, unlike the L1 and L2 of StimulusLevelType.
        /// </summary>
        [Description("DP Magnitude L1")] L1,

        [Description("DP Magnitude L2")] L2,

        [Description("Normative Data")] NormativeData,

        [Description("NoiseFloor")] NoiseFloor,

        [Description("1 Standard Deviation")] OneStandardDeviation,

        [Description("2 Standard Deviation")] TwoStandardDeviation,

        [Description("Internal Noise Level")] InternalNoiseLevel
    }
}

/*
 * Extends the button configuration with read-only DPOAE settings: L1 and L2, a frequency range,
 * points per octave, sweep direction, and acceptance criteria for each point and overall. Only
 * Title and ActiveInSequence from the base can be set.
 */
#region Using directives

using BriteMex.Plugin.Oae.Common.Types;

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Interface for the DPOAE button objects;
    /// </summary>
    public interface IDpOaeButtonConfig : IButtonConfig
    {
        int L1
        {
            get;
        }

        int L2
        {
            get;
        }

        double MinimumFrequency
        {
            get;
        }

        double MaximumFrequency
        {
            get;
        }

        PointsPerOctave PointsPerOctave
        {
            get;
        }

        SweepDirection SweepDirection
        {
            get;
        }

        /// <summary>
        /// This flag and the frequency array below come as a pair, next to the minimum and maximum
        /// frequency range above.
        /// </summary>
        bool UseAdvandedFrequencySelection
        {
            get;
        }

        double[] AdvancedFrequencySelection
        {
            get;
        }

        IAcceptanceCriteriaPoint AcceptanceCriteriaPoint
        {
            get;
        }
        DpOaeAcceptanceCriteriaOverall AcceptanceCriteriaOverall
        {
            get;
        }
    }
}

/*
 * Declares read-write per-point acceptance settings, with a flag to stop once a point is accepted.
 */
#region Using directives

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    /// <summary>
    /// Interface for the acceptance criteria point in the DPOAE measurement.
    /// </summary>
    public interface IAcceptanceCriteriaPoint
    {
        /// <summary>
        /// Each threshold value comes right after a bool of the same name plus Evaluation, which
        /// switches that check on or off.
        /// </summary>
        bool SNRatioEvaluation
        {
            get;
            set;
        }

        double SNRatio
        {
            get;
            set;
        }

        bool SNRatioStdDevEvaluation
        {
            get;
            set;
        }

        double SNRatioStdDev
        {
            get;
            set;
        }

        bool AbsoluteDpAmplitudeEvaluation
        {
            get;
            set;
        }

        double AbsoluteDpAmplitude
        {
            get;
            set;
        }

        bool StopWhenPointAccepted
        {
            get;
            set;
        }
    }
}

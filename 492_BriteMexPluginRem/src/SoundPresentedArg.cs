using System.Collections.Generic;

using BriteMex.Plugin.Rem;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem
{
    /// <summary>
    /// Per-ear results of a sound presentation.
    /// </summary>
    public class SoundPresentedArg
    {
        public SoundPresentedArg(bool _analyzedInEar)
        {
            AnalyzedInEar = _analyzedInEar;

            Analysis = new Dictionary<Ear, Result>();
        }

        public enum Result
        {
            NotAvailable = 0,
            Success,
            Failed_TooLow,
            Failed_TooHigh,
            Failed_Unstable,
            // Names the probe player (490) reports its level check by
            Saturated = Failed_TooHigh,
            TooLow = Failed_TooLow,
            Unstable = Failed_Unstable,
            // Names the REM device manager's RECD probe-stimulus analysis (481) uses: no
            // result before the average is full, too much deviation, level too high, too low
            notSureYet = NotAvailable,
            success = Success,
            deviationProblem = Failed_Unstable,
            rmsProblem = Failed_TooHigh,
            rmsTooLowProblem = Failed_TooLow,
        }

        public Dictionary<Ear, Result> Analysis;

        public bool AnalyzedInEar { get; }

        /// <summary>
        /// True when no ear has a result other than Success, so it is also true when Analysis is
        /// empty.
        /// </summary>
        public bool AllSuccess
        {
            get
            {
                foreach (var result in this.Analysis)
                {
                    if (result.Value != Result.Success)
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}

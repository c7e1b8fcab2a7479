/*
 * Holds the two primary frequencies and target levels of a DPOAE stimulus, and the dBFS playback
 * levels chosen to reach those targets. The dBFS targets and play levels start as NaN. Callers set
 * Target1_dBFS and Target2_dBFS, then call SetPlay_dBFS or SetPlayDelta_dB, which clamp each play
 * level to a per-tone ceiling. L1Correction_dB and L2Correction_dB are play minus target dBFS, so
 * they stay NaN until both values are set.
 */
using System;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Processors
{
    public class DpOaeSetup
    {
        #region Fields
		/// <summary>
		/// Largest allowed raise of a play level above its target dBFS.
		/// </summary>
		private readonly double _maxLevelCorrection_dB;
		/// <summary>
		/// Level ceiling in the same units as the SPL targets; each tone converts it to dBFS with
		/// its own target offset.
		/// </summary>
		private readonly double _maxLevel_dB;
        #endregion

        public DpOaeSetup(double f1, double f2, double l1_dBSPL, double l2_dBSPL, double maxLevelCorrection_dB, double maxLevelEquivalent_dB)
        {
            F1 = f1;
            F2 = f2;
            Target1_dBSPL = l1_dBSPL;
            Target2_dBSPL = l2_dBSPL;
            Target1_dBFS = double.NaN;
            Target2_dBFS = double.NaN;
            Play1_dBFS = double.NaN;
            Play2_dBFS = double.NaN;

            _maxLevelCorrection_dB = maxLevelCorrection_dB;
            _maxLevel_dB = maxLevelEquivalent_dB;
        }

        public void AdjustFrequencies(double frequencyResolution)
        {
            F1 = ResponseAnalyzer.ClosestFrequency(F1, frequencyResolution);
            F2 = ResponseAnalyzer.ClosestFrequency(F2, frequencyResolution);
        }

        public double F1 { get; private set; }
        public double F2 { get; private set; }

        public double Target1_dBSPL { get; private set; }

        public double Target2_dBSPL { get; private set; }

        public double Target1_dBFS { get; set; }

        public double Target2_dBFS { get; set; }

        public double Play1_dBFS { get; private set; }

        public double Play2_dBFS { get; private set; }

        public double L1Correction_dB
        {
            get
            {
                return Play1_dBFS - Target1_dBFS;
            }
        }

        public double L2Correction_dB
        {
            get
            {
                return Play2_dBFS - Target2_dBFS;
            }
        }

        #region Methods
        /// <summary>
        /// False until SetPlay_dBFS has stored two non-NaN values.
        /// </summary>
        public bool HasPlay_dBFS_BeenSet()
        {
            return !double.IsNaN(Play1_dBFS) && !double.IsNaN(Play2_dBFS);
        }

        public void SetPlay_dBFS(double play1_dBFS, double play2_dBFS)
        {
            Play1_dBFS = play1_dBFS;
            Play2_dBFS = play2_dBFS;

            // The ceiling is the lower of two limits: target dBFS plus the max correction, and the
            // max level shifted by the tone's dBFS-minus-SPL offset. For a target of 65 dB SPL at
            // -20 dBFS with correction 6 and max 80: min(-14, 80-20-65 = -5) = -14. If the target
            // dBFS is NaN, the comparisons below are false and nothing is clamped.
            var max1_dBFS = Math.Min(Target1_dBFS + _maxLevelCorrection_dB, _maxLevel_dB + Target1_dBFS - Target1_dBSPL);
            var max2_dBFS = Math.Min(Target2_dBFS + _maxLevelCorrection_dB, _maxLevel_dB + Target2_dBFS - Target2_dBSPL);

            if (Play1_dBFS > max1_dBFS)
                Play1_dBFS = max1_dBFS;

            if (Play2_dBFS > max2_dBFS)
                Play2_dBFS = max2_dBFS;
        }

        public double SetPlayDelta_dB(double delta1_dB, double delta2_dB)
        {
            var old1_dB = Play1_dBFS;
            var old2_dB = Play2_dBFS;
            SetPlay_dBFS(Play1_dBFS + delta1_dB, Play2_dBFS + delta2_dB);
            // Returns the larger change actually applied, which can be smaller than requested. A
            // tone already at its ceiling of -14 dBFS, given +3 dB, contributes 0.
            return Math.Max(Math.Abs(old1_dB - Play1_dBFS), Math.Abs(old2_dB - Play2_dBFS));
        }

        public override string ToString()
        {
            // NaN corrections also take this branch, because NaN compares unequal to 0.
            if (L1Correction_dB != 0 || L2Correction_dB != 0)
                return F1.ToString("F0") + " Hz @ " + Target1_dBSPL.ToString("F0") + DeltaString(L1Correction_dB) + " dB and " + F2.ToString("F0") + " Hz @ " + Target2_dBSPL.ToString("F0") + DeltaString(L2Correction_dB) + " dB";
            else
                return F1.ToString("F0") + " Hz @ " + Target1_dBSPL.ToString("F0") + " dB and " + F2.ToString("F0") + " Hz @ " + Target2_dBSPL.ToString("F0") + " dB";
        }

        static private string DeltaString(double d)
        {
            // NaN is not less than 0, so it also gets a plus sign.
            if (!(d < 0))
                return "+" + d.ToString("F1");
            else
                return "-" + Math.Abs(d).ToString("F1");
        }

        #endregion Methods
    }
}

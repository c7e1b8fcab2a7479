using System.Collections.Generic;
using System.Windows;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.UIElements
{
    /// <summary>
    /// What the screens and reports show while a view option holds no value: the defaults the
    /// Immittance2 option grid (455) starts from.
    /// </summary>
    public static class DefaultValueConstants
    {
        public const AdmittanceUnit DefaultUnit = AdmittanceUnit.Mmho;
        public const BaselineCompensation BaselineCompensation = IxbeVel.Immittance.Interface.BaselineCompensation.DynamicAndStatic;
        public const bool ShowNormArea = true;
        public const bool UseAutoScale = false;
        public const VerticalTympScale VerticalTympScaleBaselined = VerticalTympScale.ClosedCavity;
        public const VerticalTympScale VerticalTympScaleNotBaselined = VerticalTympScale.NotBaselinedDeltaVolume;

        /// <summary>
        /// The norm area used when the view options hold none: no norm data ships with the
        /// program, so it is an empty area (nothing is drawn).
        /// </summary>
        public static TympNormDataOverlay GetNorm(int probeToneFrequency)
        {
            return new TympNormDataOverlay(new List<Point>(), new List<Point>(), null);
        }
    }

    /// <summary>
    /// The index of each probe tone's norm area in the tymp view options' NormAreas list.
    /// </summary>
    public enum TympNormDataPresentationIndex
    {
        P226 = 0,
        P678 = 1,
        P800 = 2,
        P1000 = 3
    }

    public static class ProbeToneFrequencyConstants
    {
        /// <summary>The probe tone whose screening frequencies are always shown (the standard tone).</summary>
        public const int AlwaysShowProbeToneFrequency = 226;
    }
}

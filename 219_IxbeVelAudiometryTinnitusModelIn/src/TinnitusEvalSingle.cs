/*
 * Holds one side's tinnitus measurements: six measurement conditions, two categorical ratings and
 * a residual inhibition value. The constructor fills every property. IsValid reports whether at
 * least one of them carries data.
 */
using System;

namespace IxbeVel.Audiometry.TinnitusModel.Interface
{
    public class TinnitusEvalSingle
    {
        public TinnitusMeasCond PitchMatching { get; private set; }

        public TinnitusMeasCond LoudnessMatching { get; private set; }

        public TinnitusMeasCond HearingThreshold { get; private set; }

        public TinnitusMeasCond MaskingNoiseThreshold { get; private set; }

        public TinnitusMeasCond MinimumMaskingLevel { get; private set; }
        
        /// <summary>
        /// This is the only public setter here, so this condition can be replaced after
        /// construction.
        /// </summary>
        public TinnitusMeasCond ResidualInhibitionMeasCond { get; set; }
        public TinnitusMaskability Maskability { get; private set; }

        public TinnitusInhibChar InhibChar { get; private set; }

        public double ResidualInhibition { get; private set; }

        public TinnitusEvalSingle(TinnitusMeasCond pitchMatching,
            TinnitusMeasCond loudnessMatching,
            TinnitusMeasCond hearingThreshold,
            TinnitusMeasCond maskingNoiseThreshold,
            TinnitusMeasCond minimumMaskingLevel,
            TinnitusMeasCond residualInhibitionMeasCond,
            TinnitusMaskability maskability,
            TinnitusInhibChar inhibChar,
            double residualInhibition
            )
        {
            PitchMatching = pitchMatching;
            LoudnessMatching = loudnessMatching;
            HearingThreshold = hearingThreshold;
            MaskingNoiseThreshold = maskingNoiseThreshold;
            MinimumMaskingLevel = minimumMaskingLevel;
            ResidualInhibitionMeasCond = residualInhibitionMeasCond;
            Maskability = maskability;
            InhibChar = inhibChar;
            ResidualInhibition = residualInhibition;
        }

        /// <summary>
        /// Returns true as soon as any item has data: a non-null condition, a rating other than
        /// Undefined, or a ResidualInhibition that is not NaN. NaN therefore marks a missing
        /// residual inhibition, while 0 counts as data. For example, all conditions null, both
        /// ratings Undefined and ResidualInhibition NaN gives false. Setting only
        /// ResidualInhibition to 0 gives true.
        /// </summary>
        public bool IsValid()
        {
            return PitchMatching != null ||
                 LoudnessMatching != null ||
                 HearingThreshold != null ||
                 MaskingNoiseThreshold != null ||
                 MinimumMaskingLevel != null ||
                 ResidualInhibitionMeasCond != null ||
                (Maskability != TinnitusMaskability.Undefined) ||
                (InhibChar != TinnitusInhibChar.Undefined) ||
                !Double.IsNaN(ResidualInhibition);
        }
    }
}

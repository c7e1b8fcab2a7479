/*
 * Holds one audiogram point ready for drawing, with ear, frequency, level, masking, response,
 * transducer, level type, aid and two Bsa flags. Create builds it from a TonePoint's primary
 * intensity and CreateBsa from its SecondaryIntensity, and both take ear, transducer, level type
 * and aid from MeasurementConditions. Reflect hands the ten values to the EquatableObject base.
 */
using NorsaVel.Utilities;
using IxbeVel.Audiometry.Interface;
using static IxbeVel.Audiometry.Interface.Transducer;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using System.Collections.Generic;

namespace IxbeVel.Audiometry.TonePresentation.Interface
{
    public class PresentationPoint : EquatableObject<PresentationPoint>
    {
        public PresentationPoint(
            Ears targetEar,
            double frequency,
            double level,
            bool maskingApplied,
            Response response,
            TransducerType transducerType,
            LevelType levelType,
            Aid aid,
            bool isBsa,
            bool isBsaSameLevel
        )
        {
            this.TargetEar = targetEar;
            this.Frequency = frequency;
            this.Level = level;
            this.MaskingApplied = maskingApplied;
            this.Response = response;
            this.TransducerType = transducerType;
            this.LevelType = levelType;
            this.Aid = aid;
            this.IsBsa = isBsa;
            this.IsBsaSameLevel = isBsaSameLevel;
        }

        public Ears TargetEar { get; }

        public double Frequency { get; }

        public double Level { get; }

        public bool MaskingApplied { get; }

        public Response Response { get; }

        public TransducerType TransducerType { get; }

        public LevelType LevelType { get; }

        public Aid Aid { get; }

        public bool IsBsa { get; }

        public bool IsBsaSameLevel { get; }

        /// <summary>
        /// Takes the level from the primary Intensity; the two Bsa flags end up equal, and they are
        /// true only when sameLevel and presentInBsaMode hold, specialCase is Normal and
        /// SecondaryIntensity is set with a non-NaN level.
        /// </summary>
        public static PresentationPoint Create(MeasurementConditions conditions, TonePoint point, bool sameLevel, SpecialCase specialCase, bool presentInBsaMode)
        {
            // When presentInBsaMode is set, masking is kept only for Bc points; otherwise it
            // follows the TonePoint.
            bool maskingApplied = point.MaskingApplied && (!presentInBsaMode || specialCase == SpecialCase.Bc);
            bool isBsaSameLevel = sameLevel && presentInBsaMode && specialCase == SpecialCase.Normal;
            bool isBsa = point.SecondaryIntensity != null && !double.IsNaN(point.SecondaryIntensity.Level) && isBsaSameLevel;
            // Example: sameLevel, presentInBsaMode and Normal with a secondary level of 40 give
            // both flags true and masking false; a NaN secondary level makes both flags false.
            isBsaSameLevel = isBsa;
            // A point flagged Bsa never shows masking.
            maskingApplied &= !isBsaSameLevel;

            return new PresentationPoint(
                conditions.TargetEar,
                point.Frequency,
                point.Intensity.Level,
                maskingApplied,
                point.Response,
                conditions.TransducerType,
                conditions.LevelType,
                conditions.Aid,
                isBsa,
                isBsaSameLevel);
        }

        /// <summary>
        /// SecondaryIntensity must be non-null because it is read without a check. Masking and
        /// IsBsaSameLevel are always false here. The response is forced to Yes in presentInBsaMode,
        /// and IsBsa is true only in that mode for non-Bc points.
        /// </summary>
        public static PresentationPoint CreateBsa(MeasurementConditions conditions, TonePoint point, SpecialCase specialCase, bool presentInBsaMode)
        {
            return new PresentationPoint(
                conditions.TargetEar,
                point.Frequency,
                point.SecondaryIntensity.Level,
                false,
                presentInBsaMode ? Response.Yes : point.SecondaryResponse,
                conditions.TransducerType,
                conditions.LevelType,
                conditions.Aid,
                presentInBsaMode && specialCase != SpecialCase.Bc,
                false);
        }

        protected override IEnumerable<object> Reflect()
        {
            return new List<object> {
                TargetEar,
                Frequency,
                Level,
                MaskingApplied,
                Response,
                TransducerType,
                LevelType,
                Aid,
                IsBsa,
                IsBsaSameLevel,
            };
        }

        protected override bool Immutable { get; }
    }
}

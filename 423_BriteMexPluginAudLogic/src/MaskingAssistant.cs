/*
 * Decides whether tone threshold points need a masking warning. An air-conduction point is flagged
 * when its level reaches the lowest of the contralateral air and bone levels, each raised by the
 * transducer's minimum interaural attenuation at that frequency. A bone-conduction point is
 * flagged when it lies at or below the ipsilateral air level minus a required air-bone difference.
 * The value -32767 marks an unset frequency or intensity. Missing or unheard reference points
 * yield the NoAcMasking or NoBcMasking levels instead.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Logic
{
    public static class MaskingAssistant
    {
        /// <summary>
        /// Level returned when no contralateral reference applies, so an AC warning then needs an
        /// Intensity1 of at least 1500.
        /// </summary>
        public const int NoAcMasking = 1500;
        /// <summary>
        /// Level returned when no ipsilateral AC reference applies, so a BC warning then needs an
        /// Intensity1 of -200 or lower.
        /// </summary>
        public const int NoBcMasking = -200;
        /// <summary>
        /// Undefined, no-response and dual-function points never warn, and neither does any point
        /// when the transducer is null. The transducer check comes before
        /// GetMinimumMaskingRequiringMasking, which calls it directly. Example: contra AC 20 and
        /// contra BC 10 with a minimum IA of 40 give 60 and 50, so a point at 55 warns.
        /// </summary>
        internal static bool GetACMaskingWarning(ITonePoint thisPoint, IToneAudiogram contraAC, IToneAudiogram contraBC, ITransducer transducer)
        {
            if (transducer == null)
                return false;

            if (thisPoint.IsUndefined)
                return false;

            if (thisPoint.Status == TPointStatus.NoResponse)
                return false;

            // dual fucntion points do not have masking warnings, see CR2774:216
            if (thisPoint.Freq2 != -32767 &&
                thisPoint.Intensity2 != -32767)
                return false;

            var minimumMasking = GetMinimumMaskingRequiringMasking(thisPoint.Freq1, contraAC, contraBC, transducer);
            return thisPoint.Intensity1 >= minimumMasking;
        }

        // The lowest mccl level that still requires masking. The lowest value from any output
        // For the purpose of masking advice. Frequenies not measured contralaterally are ignored
        public static int GetMinimumMaskingRequiringMasking(int frequency, IToneAudiogram contraAC, IToneAudiogram contraBC, ITransducer transducer)
        {
            var contraAcPoint = GetPoint(contraAC, frequency);
            var contraBcPoint = GetPoint(contraBC, frequency);
            var minIA = transducer.GetMinIA(frequency);
            var contraAcLevel = AcLevelThatRequiresMasking(contraAcPoint, minIA);
            var contraBcLevel = AcLevelThatRequiresMasking(contraBcPoint, minIA);
            // Taking the minimum lets either output trigger the warning; with neither measured the
            // result is NoAcMasking.
            return Math.Min(contraAcLevel, contraBcLevel);
        }

        /// <summary>
        /// Example: an ipsilateral AC point at 50 with a required difference of 15 gives 35, so a
        /// BC point at 30 warns and one at 40 does not. A missing or unheard AC point yields
        /// NoBcMasking.
        /// </summary>
        internal static bool GetBcMaskingWarning(ITonePoint thisPoint, IToneAudiogram ipsiAC, int requiredBcMaskingDifference, ITransducer acTransducer)
        {
            if (thisPoint.IsUndefined)
                return false;

            // dual fucntion points do not have masking warnings, see CR2774:216
            if (thisPoint.Freq2 != -32767 &&
                thisPoint.Intensity2 != -32767)
                return false;

            if (thisPoint.Status == TPointStatus.NoResponse)
                return false;

            if (acTransducer == null)
                return false;

            var requiredMaskingIpsiAcLevel = BcLevelThatRequiresMasking(GetPoint(ipsiAC, thisPoint.Freq1), requiredBcMaskingDifference);
            return thisPoint.Intensity1 <= requiredMaskingIpsiAcLevel;
        }

        /// <summary>
        /// Stops at the first point that warns; an empty curve gives false. Each curve entry is
        /// cast to TonePoint.
        /// </summary>
        public static bool ACAudiogramMaskingWarning(IToneAudiogram ipsiAC, IToneAudiogram contraAC, IToneAudiogram contraBC, ITransducer transducer)
        {
            foreach (var p in ipsiAC.Curve)
                if (GetACMaskingWarning((TonePoint)p, contraAC, contraBC, transducer))
                    return true;
            return false;
        }

        private static int AcLevelThatRequiresMasking(ITonePoint contraPoint, IMinIA minIA)
        {
            if (contraPoint == null)
                return NoAcMasking;
            if (contraPoint.Intensity1 == -32767)
                return NoAcMasking;
            if (NonHeardPoint(contraPoint.Status))
                return NoAcMasking;
            if (minIA == null)
                return NoAcMasking;
            // The minimum-IA entry must belong to the same frequency as the contralateral point,
            // or an ArgumentException is thrown.
            if (contraPoint.Freq1 != minIA.Frequency)
                throw new ArgumentException(Logic.ResourceStrings.FreqDiff);

            return contraPoint.Intensity1 + minIA.Level;
        }

        private static int BcLevelThatRequiresMasking(ITonePoint ipsiPoint, int requiredBcMaskingDifference)
        {
            if (ipsiPoint == null)
                return NoBcMasking;

            if (ipsiPoint.Intensity1 == -32767)
                return NoBcMasking;

            if (NonHeardPoint(ipsiPoint.Status))
                return NoBcMasking;

            return ipsiPoint.Intensity1 - requiredBcMaskingDifference;
        }

        /// <summary>
        /// Only Tested and the At... statuses count as heard. IgnorePressed, IncLevelTooHigh,
        /// NoResponse and any status not listed make the point unusable as a masking reference.
        /// </summary>
        private static bool NonHeardPoint(TPointStatus pointStatus)
        {
            switch (pointStatus)
            {
                case TPointStatus.Tested:
                    return false;
                case TPointStatus.IgnorePressed:
                    return true;
                case TPointStatus.IncLevelTooHigh:
                    return true;
                case TPointStatus.NoResponse:
                    return true;
                case TPointStatus.AtHearingDevice:
                    return false;
                case TPointStatus.AtMaskingDjusted:
                    return false;
                case TPointStatus.AtMeasured:
                    return false;
                case TPointStatus.AtInputLimiting:
                    return false;
                case TPointStatus.AtOutputLimiting:
                    return false;
                case TPointStatus.AtClipping:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Returns the first curve point at the exact frequency that has a set intensity, or null
        /// when the audiogram is null or no point matches.
        /// </summary>
        private static ITonePoint GetPoint(IToneAudiogram audiogram, int frequency)
        {
            if (audiogram == null)
                return null;
            foreach (var tonePoint in audiogram.Curve)
            {
                if (frequency == tonePoint.Freq1 && tonePoint.Intensity1 != -32767)
                {
                    return tonePoint;
                }
            }

            return null;
        }
    }
}

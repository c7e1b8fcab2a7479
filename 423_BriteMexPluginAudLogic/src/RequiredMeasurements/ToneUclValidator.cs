/*
 * Builds one UclFrequencyPointResult per configured frequency for one ear's UCL curve. For each
 * supported and selected frequency, Validate checks that a UCL point was measured. When an
 * assessment level is set, it also compares the UCL point with a value PredictedUcl computes from
 * the toneAcCurve point at the same frequency, within a tolerance chosen by that level. It then
 * sets the manual-entry and Cant/Dont/Nr flags. Unlike the threshold validator, the configured
 * frequencies are used as given, with no inter-octave adjustment, and no caller state is changed.
 */
using System.Collections.Generic;
using System.Linq;
using IxbeVel.RequiredMeasurements.Interface.Aud;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Aud.AudioTrailFinder;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface;
using BriteMex.Plugin.Aud.RequiredMeasurements.Interface.Enums;

namespace BriteMex.Plugin.Aud.Logic.RequiredMeasurements
{
    public class ToneUclValidator
    {
        /// <summary>
        /// Returns an empty list for a null or empty frequency list; otherwise the results follow
        /// the configured order. Unsupported or unselected frequencies get NotSupported for both
        /// statuses, UclError.None, and false for both flags.
        /// </summary>
        public IList<UclFrequencyPointResult> Validate(RightLeft ear,
                                                       IEnumerable<ITonePoint> toneUclCurve,
                                                       IEnumerable<ITonePoint> toneAcCurve,
                                                       IEnumerable<ITonePoint> toneMclCurve,
                                                       UclConfig configUcl,
                                                       Audiotrail.Interface.ITrailMark[] trail,
                                                       Audiotrail.Interface.Transducer uclTrailTransducer)
        {
            var uclResult = new List<UclFrequencyPointResult>();

            if (configUcl?.Frequencies == null || !configUcl.Frequencies.Any())
            {
                return uclResult;
            }

            foreach (var frequencyPoint in configUcl.Frequencies)
            {
                UclMeasuredStatus measureStatePoint;
                // Starts as NotSupported so it stays that way when the frequency is skipped or its
                // assessment level is NotSupported.
                PureToneAssesmentStatus pureToneAssesmentStatePoint = PureToneAssesmentStatus.NotSupported;
                UclError error;

                bool flagMasking = false;
                bool cdntrPoint = false;

                if (frequencyPoint.Supported && frequencyPoint.Selected)
                {
                    var tonePoint = toneUclCurve?.FirstOrDefault(x => x.Freq1 == frequencyPoint.Frequency);

                    (measureStatePoint, error) = Validate(tonePoint);

                    if (frequencyPoint.PureToneAssesmentLevel != UclPureToneAssesmentLevel.NotSupported)
                    {
                        // The tolerance is taken from this frequency's own assessment level, so
                        // different frequencies can use different band widths.
                        double acceptableToleranceThisFrequency = SetAcceptableTolerance(frequencyPoint);

                        pureToneAssesmentStatePoint =
                            ValidatePureToneAssesment(tonePoint,
                                                      toneAcCurve?.FirstOrDefault(x => x.Freq1 == frequencyPoint.Frequency),
                                                      acceptableToleranceThisFrequency
                                                     );
                    }

                    // Uses the same manual-entry search as the threshold validator, but in Ucl
                    // mode and with uclTrailTransducer.
                    if (configUcl.MaxManualEntryPercentage > 0 && tonePoint != null)
                    {
                        flagMasking = ManualEntryAudioTrailFinder.Validate(ear,
                                                                           trail,
                                                                           frequencyPoint.Frequency,
                                                                           Audiotrail.Interface.TestMode.Ucl,
                                                                           uclTrailTransducer);
                    }

                    if (configUcl.MaxCntDntNrPercentage > 0 && tonePoint != null)
                    {
                        cdntrPoint = tonePoint.Status == TPointStatus.Cant ||
                                     tonePoint.Status == TPointStatus.Dont ||
                                     tonePoint.Status == TPointStatus.Nr;
                    }
                }
                else
                {
                    measureStatePoint = UclMeasuredStatus.NotSupported;
                    error = UclError.None;
                }

                var result = new UclFrequencyPointResult(frequencyPoint.Frequency,
                                                         measureStatePoint,
                                                         pureToneAssesmentStatePoint,
                                                         error,
                                                         flagMasking,
                                                         cdntrPoint);
                uclResult.Add(result);
            }

            return uclResult;
        }

        /// <summary>
        /// Maps the assessment level to a tolerance that is compared directly with Intensity1
        /// values: Strict gives 50, Medium 100, NotStrict 150, and any other level 0.
        /// </summary>
        private static double SetAcceptableTolerance(UclFrequencyPointConfiguration frequencyPoint)
        {
            double acceptableToleranceThisFrequency = 0;

            switch (frequencyPoint.PureToneAssesmentLevel)
            {
                case UclPureToneAssesmentLevel.Strict:
                    acceptableToleranceThisFrequency = 50;
                    break;
                case UclPureToneAssesmentLevel.Medium:
                    acceptableToleranceThisFrequency = 100;
                    break;
                case UclPureToneAssesmentLevel.NotStrict:
                    acceptableToleranceThisFrequency = 150;
                    break;
            }

            return acceptableToleranceThisFrequency;
        }

        /// <summary>
        /// The error part is None in both branches; only the measured status changes.
        /// </summary>
        private (UclMeasuredStatus, UclError) Validate(ITonePoint toneUclPoint)
        {
            if (toneUclPoint != null && !toneUclPoint.IsUndefined)
            {
                return (UclMeasuredStatus.Ok, UclError.None);
            }

            return (UclMeasuredStatus.Missing, UclError.None);
        }

        /// <summary>
        /// Reports Error only when a defined UCL point and a toneAcCurve point both exist and the
        /// UCL lies outside the tolerance band around the predicted value. A missing AC point or a
        /// missing or undefined UCL point leaves the status Ok.
        /// </summary>
        private PureToneAssesmentStatus ValidatePureToneAssesment(ITonePoint uclPoint,
                                                                        ITonePoint htlPoint,
                                                                        double acceptableTolerance)
        {
            PureToneAssesmentStatus pureToneAssesmentStatePoint = PureToneAssesmentStatus.Ok;

            if (uclPoint != null
                && !uclPoint.IsUndefined
                && htlPoint != null
                && !IsPredictedUclWithinAcceptableTolerances(uclPoint,
                                                             PredictedUcl(htlPoint.Intensity1),
                                                             acceptableTolerance)
               )
            {
                pureToneAssesmentStatePoint = PureToneAssesmentStatus.Error;
            }

            return pureToneAssesmentStatePoint;
        }

        /// <summary>
        /// The htlLevel parameter receives the predicted UCL rather than a threshold. The band is
        /// inclusive at both ends.
        /// </summary>
        private bool IsPredictedUclWithinAcceptableTolerances(ITonePoint uclPointThisEar,
                                                              int htlLevel,
                                                              double acceptableTolerance)
        {
            // Example: a predicted value of 1200 with Medium tolerance 100 accepts UCLs from 1100
            // to 1300; a UCL of 1350 gives Error.
            double minacceptableuclpossible = htlLevel - acceptableTolerance;
            double maxacceptableuclpossible = htlLevel + acceptableTolerance;

            return (minacceptableuclpossible <= uclPointThisEar.Intensity1)
                   && (maxacceptableuclpossible >= uclPointThisEar.Intensity1);
        }

        /// <summary>
        /// Thresholds below 400 predict 1100. From 400 upward, the prediction rises by half the
        /// excess, using integer division: 600 gives 200 / 2 + 1100 = 1200, and 401 gives 0 + 1100
        /// = 1100.
        /// </summary>
        private static int PredictedUcl(int htlLevel)
        {
            int predictedUcl = 1100;

            if (htlLevel >= 400)
            {
                predictedUcl = (htlLevel - 400) / 2 + 1100;
            }

            return predictedUcl;
        }
    }
}

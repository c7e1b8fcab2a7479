/*
 * Maps speech-banana curves and speech-letter points, given in dBHL, onto a patient's own dynamic
 * range, and also holds small acoustic helpers for A-weighting, power sums, log-frequency
 * interpolation and colour brightness. Both public conversion entry points share one path:
 * GetConversionCurves picks the measured HTL test for the ear, a UCL curve predicted by the
 * provider (or a flat 110 dBHL normal curve as fallback) and fixed normal references, and a
 * missing curve makes the raw input come back unchanged. PointConversion then maps each level
 * linearly from the normal 0–110 dBHL range onto the patient's HTL–UCL range. For bananas,
 * ConvertBanana also inserts extra points wherever HTL or UCL audiogram frequencies fall between
 * banana points. Curve lookups assume points are ordered by ascending frequency.
 */
namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    using System;
    using Interface;
    using IxbeVel.Audiometry.ToneModel.Interface;
    using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
    using IxbeVel.Audiometry.ToneModel.Interface.Tests;
    using IxbeVel.Common.GlobalConfigurationModel.Interface;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;
    using IxbeVel.Audiometry.Interface;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// PmmUtility - Common functions required by Pmm modules
    /// </summary>
    public static class PmmUtility
    {
        /// <summary>
        /// Convert bananas from dBHL to reporting scale
        /// </summary>
        /// <param name="ear">Ear being fitted</param>
        /// <param name="fittingMode">Global fitting mode</param>
        /// <param name="rawBanana">Un-converted banana in dBHL</param>
        /// <param name="tone">Audiogram containing HTL and possibly UCL curves</param>
        /// <param name="uclPredictionProvider">UCL Predictor</param>
        /// <param name="scale">Reporting scale in which converted curve.</param>
        /// <returns>Converted banana to reporting scale</returns>
        public static IHlPoints ConvertSpeechBanana(Ears ear, FittingMode fittingMode, IHlPoints rawBanana, Tone tone, IUclPredictionProvider uclPredictionProvider, Scale scale)
        {
            // A null tone means there is no patient data, so the banana is returned as given
            // rather than converted.
            if (tone == null)
            {
                return rawBanana;
            }

            ToneTest toBeConvertedAudiogram;
            ToneTest htlReference;
            ToneTest uclToBeConvertedAudiogram;
            ToneTest uclReference;

            // After this call the UCL curve and both references always have points, so in practice
            // only a missing or empty HTL test for this ear triggers the early return below.
            GetConversionCurves(ear, fittingMode, tone, uclPredictionProvider, scale, out toBeConvertedAudiogram, out htlReference, out uclToBeConvertedAudiogram, out uclReference);
            if (IsAudiogramNullOrEmplty(toBeConvertedAudiogram) || IsAudiogramNullOrEmplty(uclToBeConvertedAudiogram) || IsAudiogramNullOrEmplty(htlReference) || IsAudiogramNullOrEmplty(uclReference))
            {
                return rawBanana;
            }

            return ConvertBanana(rawBanana, toBeConvertedAudiogram, htlReference, uclToBeConvertedAudiogram, uclReference);
        }

        /// <summary>
        /// Fills the four curves PointConversion needs: the measured HTL (the first HearingLevel
        /// test whose target ear matches), the 0 dBHL normal HTL curve, the UCL curve to use, and
        /// the 110 dBHL normal UCL curve.
        /// </summary>
        private static void GetConversionCurves(Ears ear, FittingMode fittingMode, Tone tone, IUclPredictionProvider uclPredictionProvider, Scale scale, out ToneTest htlAudiogram, out ToneTest htlNormalAudiogram, out ToneTest uclAudiogram, out ToneTest uclReference)
        {
            htlAudiogram = tone.Tests.FirstOrDefault(x => x.Conditions.LevelType == LevelType.HearingLevel && x.Conditions.TargetEar == ear);
            htlNormalAudiogram = GetHtlNormalAudiogram();
            // A measured UCL test is only passed to the predictor as input and is not used
            // directly.
            uclAudiogram = tone.Tests.FirstOrDefault(x => x.Conditions.LevelType == LevelType.UncomfortableLevel && x.Conditions.TargetEar == ear);
            uclReference = GetUclNormalAudiogram();

            // The prediction replaces the measured UCL. When the provider gives nothing or an
            // empty curve, the normal 110 dBHL curve is used so the mapping still has an upper
            // bound.
            uclAudiogram = GetPredictedUclToneTest(htlAudiogram, uclAudiogram, ear, fittingMode, scale, uclPredictionProvider);
            if (uclAudiogram == null)
            {
                uclAudiogram = uclReference;
            }

            if (IsAudiogramNullOrEmplty(uclAudiogram))
            {
                uclAudiogram = uclReference;
            }
        }

        /// <summary>
        /// Hands the measured HTL and UCL points to the provider and wraps its result as a ToneTest
        /// with no conditions, in the requested unit. Returns null only when the provider returns
        /// null.
        /// </summary>
        private static ToneTest GetPredictedUclToneTest(ToneTest htlAudiogram, ToneTest measuredUclAudiogram, Ears ear, FittingMode fittingMode, Scale scale, IUclPredictionProvider uclPredictionProvider)
        {
            var htl = htlAudiogram != null ? ConvertToneCurveToCurvePoint(htlAudiogram.Points) : null;
            var measuredUcl = measuredUclAudiogram != null ? ConvertToneCurveToCurvePoint(measuredUclAudiogram.Points) : null;
            // Any ear value other than Left maps to Right.
            var earToConver = Ears.Left == ear ? IxbeVel.Pmm.Interface.Ear.Left : IxbeVel.Pmm.Interface.Ear.Right;


            // The provider is skipped only when HTL is present but has no points. That empty list
            // then yields an empty test, which the caller replaces with the normal UCL curve. A
            // null HTL is still passed to the provider.
            if (htl == null || htl.Any())
            {
                htl = uclPredictionProvider.GetPredictedUcl(htl, measuredUcl, earToConver, fittingMode);
                if (htl == null)
                {
                    return null;
                }
            }

            // At this point htl holds the provider's predicted UCL, not the hearing thresholds.
            var points = ConverCurvePointsToTonePoints(htl, scale);

            var toneTest = new IxbeVel.Audiometry.ToneModel.Interface.Tests.ToneTest(null, points);

            return toneTest;
        }

        /// <summary>
        /// Wraps curve points as tone points with a default response and the chosen unit; the final
        /// NaN argument is passed the same way for every point.
        /// </summary>
        private static IEnumerable<TonePoint> ConverCurvePointsToTonePoints(IEnumerable<CurvePoint> points, Scale scale)
        {
            var ret = new List<TonePoint>();
            // The unit is chosen by a substring test on names: if the DbHl name contains the
            // scale's name the unit is DbHl, and every other scale becomes DbSpl.
            var scaleEnum = IxbeVel.Audiometry.Interface.Intensity.IntensityUnit.DbHl.ToString().Contains(scale.ToString()) ? IxbeVel.Audiometry.Interface.Intensity.IntensityUnit.DbHl : IxbeVel.Audiometry.Interface.Intensity.IntensityUnit.DbSpl;
            foreach (var curvePoint in points)
            {
                ret.Add(new TonePoint(default(Response), curvePoint.Frequency, new IxbeVel.Audiometry.Interface.Intensity(curvePoint.Level, scaleEnum), double.NaN));
            }
            return ret;
        }

        /// <summary>
        /// Keeps only frequency and level. The response and unit of each tone point are dropped, so
        /// levels in different units are not converted.
        /// </summary>
        private static IEnumerable<CurvePoint> ConvertToneCurveToCurvePoint(IEnumerable<TonePoint> tonePoints)
        {
            var ret = new List<CurvePoint>();
            foreach (var tonePoint in tonePoints)
            {
                ret.Add(new CurvePoint(tonePoint.Frequency, tonePoint.Intensity.Level));
            }
            return ret;
        }

        /// <summary>
        /// Convert Speech Banana and determine center of letters - CC428
        /// </summary>
        /// <param name="ear">Ear being fitted</param>
        /// <param name="fittingMode">Global fitting mode</param>
        /// <param name="rawLetters">Un-converted letters in dBHL</param>
        /// <param name="currentAudiogram">Current audiogram - Measurd on user</param>
        /// <param name="uclPredictionProvider">UCL Predictor</param>
        /// <param name="scale">Reporting scale in which converted curve.</param>
        /// <returns>Converted letters and point determined</returns>
        public static ISymbolPoints GetConvertedSpeechLetters(Ears ear, FittingMode fittingMode, ISymbolPoints rawLetters, Tone currentAudiogram, IUclPredictionProvider uclPredictionProvider, Scale scale)
        {
            // Uses the same early exit and curve selection as ConvertSpeechBanana. The difference
            // is that each letter is converted at its own frequency, with no points inserted
            // between letters.
            if (currentAudiogram == null)
            {
                return rawLetters;
            }

            ToneTest toBeConvertedAudiogram;
            ToneTest htlReference;
            ToneTest uclToBeConvertedAudiogram;
            ToneTest uclReference;

            GetConversionCurves(ear, fittingMode, currentAudiogram, uclPredictionProvider, scale, out toBeConvertedAudiogram, out htlReference, out uclToBeConvertedAudiogram, out uclReference);
            if (IsAudiogramNullOrEmplty(toBeConvertedAudiogram) || IsAudiogramNullOrEmplty(uclToBeConvertedAudiogram) || IsAudiogramNullOrEmplty(htlReference) || IsAudiogramNullOrEmplty(uclReference))
            {
                return rawLetters;
            }

            return ConvertSpeechLetters(rawLetters, toBeConvertedAudiogram, htlReference, uclToBeConvertedAudiogram, uclReference);
        }

        /// <summary>
        /// Treats a null test, a null point list and a list with zero points alike, so callers need
        /// only one check before reading levels.
        /// </summary>
        private static bool IsAudiogramNullOrEmplty(ToneTest toneTest)
        {
            if (toneTest == null)
            {
                return true;
            }

            if (toneTest.Points == null)
            {
                return true;
            }

            return toneTest.Points.Count() == 0;
        }

        /// <summary>
        /// The output keeps the input's count, order and symbols. Only each letter's level changes,
        /// rounded to whole dB by PointConversion.
        /// </summary>
        private static ISymbolPoints ConvertSpeechLetters(ISymbolPoints rawLetters, ToneTest htlAudiogram, ToneTest htlReference, ToneTest uclAudiogram, ToneTest uclReference)
        {
            var ret = new SymbolPointsHelper();
            for (int i = 0; i < rawLetters.Count; i++)
            {
                var point = rawLetters[i];
                var newPoint = new HlPoint(point.Point.Frequency, (double)(PointConversion(GetTonePoint(point.Point.Frequency, point.Point.HlIntensity), htlAudiogram, htlReference, uclAudiogram, uclReference)));
                ret.Add(new SymbolPoint(newPoint, point.Symbol));
            }

            return ret;
        }

        /// <summary>
        /// Walks the banana segment by segment: it emits the converted first point, then for each
        /// segment every intermediate point from GetNextBananaPoint, and finally the segment's end
        /// point. Breaking segments at audiogram frequencies matters because the HTL/UCL mapping
        /// changes slope there; converting only the raw ends would cut straight across those bends.
        /// Example: raw points at 250 and 1000 Hz with an HTL audiogram at 250, 500 and 1000 Hz
        /// give converted points at 250, 500 and 1000 Hz. At least one raw point is needed, because
        /// index 0 is read unconditionally.
        /// </summary>
        private static IHlPoints ConvertBanana(IHlPoints rawBanana, ToneTest htlAudiogram, ToneTest htlReference, ToneTest uclAudiogram, ToneTest uclReference)
        {
            var convertedBanana = new HlPoints();
            convertedBanana.Add(new HlPoint(rawBanana[0].Frequency, (double)(PointConversion(GetTonePoint(rawBanana[0].Frequency, rawBanana[0].HlIntensity), htlAudiogram, htlReference, uclAudiogram, uclReference))));
            // pointA is the start of the current segment and stays unconverted, so intermediate
            // levels are interpolated on the raw banana.
            var pointA = new TonePoint(Response.In, rawBanana[0].Frequency, IxbeVel.Audiometry.Interface.Intensity.InHL(rawBanana[0].HlIntensity));
            TonePoint pointB = null;

            for (int i = 1; i < rawBanana.Count; i++)
            {
                pointB = GetTonePoint(rawBanana[i].Frequency, rawBanana[i].HlIntensity);
                var pointC = pointA;
                // pointC starts at the segment start and advances until GetNextBananaPoint returns
                // null after reaching pointB. The segment start is not emitted again, because it
                // was already emitted as the previous segment's end.
                while ((pointC = GetNextBananaPoint(pointA, pointB, pointC, htlAudiogram, uclAudiogram)) != null)
                {
                    convertedBanana.Add(new HlPoint(pointC.Frequency, (double)(PointConversion(pointC, htlAudiogram, htlReference, uclAudiogram, uclReference))));
                }

                // The raw end point becomes the start of the next segment.
                pointA = pointB;
            }

            return convertedBanana;
        }

        private static TonePoint GetTonePoint(double frequency, double intensity)
        {
            return new TonePoint(Response.In, frequency, IxbeVel.Audiometry.Interface.Intensity.InHL(intensity));
        }

        /// <summary>
        /// Returns the next point to emit on segment A→B after currentPoint. This is the nearest
        /// HTL or UCL audiogram frequency strictly beyond currentPoint toward B, or B itself, and
        /// null once B has been returned. It works for both rising and falling frequency.
        /// </summary>
        private static TonePoint GetNextBananaPoint(TonePoint pointA, TonePoint pointB, TonePoint currentPoint, ToneTest htlAudiogram, ToneTest uclAudiogram)
        {
            // Reaching B's frequency ends the segment. A vertical segment (same frequency,
            // different levels) returns B once, then null on the next call when currentPoint is B.
            // A point repeated exactly emits nothing.
            if (currentPoint.Frequency == pointB.Frequency)
            {
                // At end of banana
                if (currentPoint.Intensity.Level == pointB.Intensity.Level)
                {
                    return null;
                }
                else // Need to return final point but only once
                {
                    return pointB;
                }
            }

            var audiogramPointHtl = GetNextAudiogramPoint(currentPoint, pointB, htlAudiogram);
            var audiogramPointUcl = GetNextAudiogramPoint(currentPoint, pointB, uclAudiogram);

            bool isAscending = pointB.Frequency > pointA.Frequency;
            var newFrequency = pointB.Frequency;

            // Only audiogram frequencies closer than B in the walking direction can shorten the
            // step, so the result never passes B.
            if (audiogramPointHtl != null)
            {
                if (isAscending && audiogramPointHtl.Frequency < newFrequency)
                {
                    newFrequency = audiogramPointHtl.Frequency;
                }

                if (!isAscending && audiogramPointHtl.Frequency > newFrequency)
                {
                    newFrequency = audiogramPointHtl.Frequency;
                }
            }

            if (audiogramPointUcl != null)
            {
                if (isAscending && audiogramPointUcl.Frequency < newFrequency)
                {
                    newFrequency = audiogramPointUcl.Frequency;
                }

                if (!isAscending && audiogramPointUcl.Frequency > newFrequency)
                {
                    newFrequency = audiogramPointUcl.Frequency;
                }
            }

            if (newFrequency == pointB.Frequency)
            {
                return pointB;
            }

            // The level comes from log-frequency interpolation between the raw segment ends,
            // rounded to whole dB.
            var level = InterpolateLevel(newFrequency, pointA, pointB);
            return GetTonePoint(newFrequency, level);
        }

        /// <summary>
        /// Looks for the first audiogram point strictly past pointA toward pointB: at least 1 Hz
        /// above when rising, or 1 Hz below when falling. The point found may lie beyond pointB;
        /// GetNextBananaPoint discards it in that case.
        /// </summary>
        private static TonePoint GetNextAudiogramPoint(TonePoint pointA, TonePoint pointB, ToneTest audiogram)
        {
            TonePoint nextPoint;
            double newFrequency;
            bool isAscending;
            if (pointB.Frequency > pointA.Frequency)
            {
                isAscending = true;
                newFrequency = pointA.Frequency + 1.0;
            }
            else
            {
                isAscending = false;
                newFrequency = pointA.Frequency - 1.0;
            }

            // A rising direction searches upward (lower = false), and a falling direction searches
            // downward.
            nextPoint = FindPoint(newFrequency, !isAscending, audiogram);

            return nextPoint;
        }

        /// <summary>
        /// Maps a dBHL level linearly from the reference range onto the patient's range: out =
        /// (level − refHtl) × (ucl − htl) / (refUcl − refHtl) + htl. With the fixed references,
        /// refHtl is 0 and refUcl is 110 at every frequency. Example: htl 40, ucl 100 and level 55
        /// give 55 × 60/110 + 40 = 70. A level at 0 maps to the patient threshold, and one at 110
        /// maps to the patient UCL.
        /// </summary>
        private static int PointConversion(TonePoint point, ToneTest htlAudiogram, ToneTest htlReference, ToneTest uclAudiogram, ToneTest uclReference)
        {
            var htl = FindLevel(point.Frequency, htlAudiogram);
            var ucl = FindLevel(point.Frequency, uclAudiogram);

            var refHtl = FindLevel(point.Frequency, htlReference);
            var refUcl = FindLevel(point.Frequency, uclReference);

            double slope = (double)(ucl - htl) / (refUcl - refHtl);

            return (int)System.Math.Round((point.Intensity.Level - refHtl) * slope + htl);
        }

        /// <summary>
        /// Returns the curve's level at a frequency: the exact point if present, otherwise
        /// log-frequency interpolation between the nearest points below and above. Outside the
        /// curve's range both neighbours resolve to the same end point, so the end level is held
        /// flat; for example, 100 Hz on the normal curves reads the 125 Hz level. int.MinValue
        /// marks a null test or an empty point list.
        /// </summary>
        private static double FindLevel(double frequency, ToneTest audiogram)
        {
            if (audiogram == null)
            {
                return int.MinValue;
            }

            var matchPoint = audiogram.Points.FirstOrDefault(x => x.Frequency.Equals(frequency));
            if (matchPoint != null)
            {
                return matchPoint.Intensity.Level;
            }

            // The fallbacks assume ascending order. Below the range the lower search fails and the
            // first point is used; above it the upper search fails and the last point is used.
            var pointA = FindPoint(frequency, true, audiogram);
            if (pointA == null && audiogram.Points.Any())
            {
                pointA = audiogram.Points.First();
            }

            var pointB = FindPoint(frequency, false, audiogram);
            if (pointB == null && audiogram.Points.Any())
            {
                pointB = audiogram.Points.Last();
            }

            if (pointB == null && pointA == null)
            {
                return int.MinValue;
            }

            if (pointA == null)
            {
                return pointB.Intensity.Level;
            }

            if (pointB == null)
            {
                return pointA.Intensity.Level;
            }

            // Equal levels, which include both neighbours being the same end point, skip
            // interpolation.
            if (pointB.Intensity.Level == pointA.Intensity.Level)
            {
                return pointA.Intensity.Level;
            }

            return InterpolateLevel(frequency, pointA, pointB);
        }

        /// <summary>
        /// Interpolates linearly on a log10 frequency axis and rounds to a whole number, using
        /// Math.Round's default of rounding halves to even. Example: A = 1000 Hz at 20 and B = 2000
        /// Hz at 40 give, at 1500 Hz, 20 + 20 × log10(1.5)/log10(2) ≈ 31.7, returned as 32. Throws
        /// ArgumentOutOfRangeException when the frequency lies outside the A–B span in either
        /// direction. Coincident frequencies return the average level.
        /// </summary>
        private static double InterpolateLevel(double frequency, TonePoint pointA, TonePoint pointB)
        {
            if (pointB.Frequency > pointA.Frequency)
            {
                if (frequency > pointB.Frequency || frequency < pointA.Frequency)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
            }
            else
            {
                if (frequency < pointB.Frequency || frequency > pointA.Frequency)
                {
                    throw new System.ArgumentOutOfRangeException();
                }
            }

            if (pointA.Frequency == pointB.Frequency)
            {
                return (pointA.Intensity.Level + pointB.Intensity.Level) / 2.0;
            }

            return (int)System.Math.Round((pointB.Intensity.Level - pointA.Intensity.Level) *
                System.Math.Log10(frequency / pointA.Frequency) /
                System.Math.Log10(pointB.Frequency / pointA.Frequency) + pointA.Intensity.Level);
        }

        /// <summary>
        /// A linear scan that assumes ascending frequencies. With lower set it returns the last
        /// point at or below the frequency; otherwise it returns the first point at or above it. It
        /// returns null when nothing qualifies or when the test or its points are null.
        /// </summary>
        private static TonePoint FindPoint(double frequency, bool lower, ToneTest audiogram)
        {
            if (audiogram == null || audiogram.Points == null)
            {
                return null;
            }

            var count = audiogram.Points.Count();
            // Points is copied into a list so the reverse scan can index it.
            var points = audiogram.Points.ToList();
            for (int i = 0; i < count; i++)
            {
                if (lower)
                {
                    if (points[count - 1 - i].Frequency <= frequency)
                    {
                        return points[count - 1 - i];
                    }
                }
                else
                {
                    if (points[i].Frequency >= frequency)
                    {
                        return points[i];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Normal-hearing reference at 0 dBHL on 11 frequencies from 125 to 8000 Hz. A fresh
        /// instance is built on each call.
        /// </summary>
        private static ToneTest GetHtlNormalAudiogram()
        {
            return new ToneTest(null, new[]
            {
                new TonePoint(Response.In, 125, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 250, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 500, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 750, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 1000, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 1500, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 2000, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 3000, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 4000, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 6000, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
                new TonePoint(Response.In, 8000, IxbeVel.Audiometry.Interface.Intensity.InHL(0)),
            });
        }

        /// <summary>
        /// Matching normal UCL reference at a flat 110 dBHL on the same frequencies, so the
        /// reference dynamic range is 110 dB at every frequency.
        /// </summary>
        private static ToneTest GetUclNormalAudiogram()
        {
            return new ToneTest(null, new[]
            {
                new TonePoint(Response.In, 125, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 250, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 500, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 750, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 1000, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 1500, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 2000, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 3000, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 4000, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 6000, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
                new TonePoint(Response.In, 8000, IxbeVel.Audiometry.Interface.Intensity.InHL(110)),
            });
        }

        /// <summary>
        /// Calculate A Frequency Weighting
        /// </summary>
        /// <param name="frequency">Frequency to calculate at</param>
        /// <returns>Correction</returns>
        public static double AWeightingCorrection(double frequency)
        {
            // A-weighting in dB, computed from the squared magnitude of the analog weighting
            // response, hence 10·log10 and the powers of 8 and 2. The constant 165.45 shifts the
            // result to roughly 0 dB near 1 kHz, with large negative values at low frequencies. A
            // frequency of 0 yields negative infinity.
            return 10.0 * System.Math.Log10(System.Math.Pow(frequency, 8) / (System.Math.Pow((Math.Pow(frequency, 2) + Math.Pow(20.6, 2)), 2) *
                (Math.Pow(Math.Pow(frequency, 2) + Math.Pow(12200, 2), 2)) * (Math.Pow(frequency, 2) + Math.Pow(107.7, 2)) * (Math.Pow(frequency, 2) + Math.Pow(737.9, 2)))) + 165.45;
        }

        /// <summary>
        /// Shift the curve by the results of a frequency weighting function
        /// </summary>
        /// <param name="curve">Curve being adjusted</param>
        /// <returns>Weighted curve</returns>
        public static IEnumerable<CurvePoint> ConvertToFrequencyWeightingScale(this IEnumerable<CurvePoint> curve)
        {
            // Builds new points instead of altering the input, adding the frequency's correction
            // to each level.
            var weightedPoints = new List<CurvePoint>();
            foreach (var curvePoint in curve)
            {
                weightedPoints.Add(new CurvePoint(curvePoint.Frequency, curvePoint.Level + AWeightingCorrection(curvePoint.Frequency)));
            }

            return weightedPoints;
        }

        /// <summary>
        /// RMS calculation.
        /// </summary>
        /// <param name="points">Generic set of measurement points</param>
        /// <returns>RMS value</returns>
        public static double RMSCalculation(IEnumerable<MeasurementPoint> points)
        {
            // Sums the linear power of each point's gain (Output − Input, in dB) and converts the
            // total back to dB. It is a sum, not a mean: two points with 10 dB gain each give 10 +
            // 10 = 20, and 10·log10(20) ≈ 13.0 dB.
            double currentRms = 0;
            foreach (var measurementPoint in points)
            {
                currentRms = currentRms + System.Math.Pow(10, 0.1 * (measurementPoint.Output - measurementPoint.Input));
            }

            // An empty sequence leaves the sum at 0, whose logarithm is undefined, so NaN is
            // returned instead.
            if (currentRms > 0)
            {
                return 10.0 * System.Math.Log10(currentRms);
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Find an interpolation
        /// </summary>
        /// <param name="frequency">Frequency to Interpolate at</param>
        /// <param name="pointA">First point</param>
        /// <param name="pointB">Second point</param>
        /// <returns>Interpolated level</returns>
        private static double FindInterpolationForPoint(double frequency, CurvePoint pointA, CurvePoint pointB)
        {
            // A NaN in either neighbour propagates as NaN. Otherwise the result is log-frequency
            // interpolation rounded to one decimal, unlike InterpolateLevel, which rounds to whole
            // dB.
            if (double.IsNaN(pointA.Level) || double.IsNaN(pointB.Level))
            {
                return double.NaN;
            }

            return System.Math.Round((pointB.Level - pointA.Level) * System.Math.Log10(frequency / pointA.Frequency) / System.Math.Log10(pointB.Frequency / pointA.Frequency) + pointA.Level, 1);
        }

        /// <summary>
        /// Interpolate at frequency
        /// </summary>
        /// <param name="frequency">Frequency to interpolate at</param>
        /// <param name="points">Set of points to interpolate between</param>
        /// <returns>Level interpolated at that frequency</returns>
        public static double Interpolate(this double frequency,
            IEnumerable<CurvePoint> points)
        {
            // TakeWhile and SkipWhile stop at the first point that breaks the condition, so these
            // neighbours are correct only for points in ascending frequency order.
            CurvePoint lowerPoint = points
                .TakeWhile(p => p.Frequency < frequency)
                .LastOrDefault();
            CurvePoint upperPoint = points
                .SkipWhile(p => p.Frequency <= frequency)
                .FirstOrDefault();

            // Each neighbour is used only when the curve has a point on that side, and the fallback result
            // is NaN when no pair can be used.
            if (points.Any(p => p.Frequency < frequency) && points.Any(p => p.Frequency > frequency))
            {
                // A point lying exactly at the frequency is not returned here;
                // GetIntermediatepoints looks up exact matches before calling this.
                return FindInterpolationForPoint(frequency, lowerPoint, upperPoint);
            }

            return double.NaN;
        }

        /// <summary>
        /// Get perceived brightness as a number between 0 and 255
        /// </summary>
        /// <param name="color">Color to determine brightness</param>
        /// <returns>Gets perceived Brightness</returns>
        public static int GetPerceivedBrightness(this System.Windows.Media.Color color)
        {
            // Takes the weighted root of the squared channels, with weights that sum to 1, so
            // white (255, 255, 255) gives 255 and black gives 0. Pure green gives √(255² × 0.7154)
            // ≈ 215.7, truncated to 215. Green counts most and blue least.
            return (int)Math.Sqrt(
               color.R * color.R * .2125 +
               color.G * color.G * .7154 +
               color.B * color.B * .0721);
        }

        /// <summary>
        /// CC-345
        /// Function to ensure that a freq f is plotted in a provided frequency range (Uses frequency of nearest neighboring freq)
        /// This function is to be used to make sure FFT calulate SPL rms aligns with real time SPL RMS true weighted in 8 bands frequency range is used in this project
        /// as all the contributing component of dBSPL RMS and False weighted is plotted in first octave SPL band
        /// </summary>
        /// <param name="curvePoints">Curve which u want to refine according to the given frequency values</param>
        /// <param name="frequencyRange">Frequency range in which u want your curve to be trimmed or interpolated </param>
        /// <returns>Projected points if there required or same curves points with newly colored points</returns>
        public static IEnumerable<CurvePoint> GetIntermediatepoints(IEnumerable<CurvePoint> curvePoints, IEnumerable<double> frequencyRange)
        {
            // Returns one point per requested frequency, in the range's order. This is the curve's
            // own point where a frequency matches exactly, otherwise an interpolated level, which
            // is NaN for frequencies outside the curve.
            List<CurvePoint> ret = new List<CurvePoint>();
            foreach (var frequency in frequencyRange)
            {
                if (!curvePoints.Any(x => x.Frequency == frequency))
                {
                    ret.Add(new CurvePoint(frequency, Interpolate(frequency, curvePoints)));
                }
                else
                {
                    // Single throws InvalidOperationException if the curve holds more than one
                    // point at this frequency.
                    ret.Add(curvePoints.Single(x => x.Frequency == frequency));
                }
            }

            return ret;
        }
    }
}

/*
 * Builds the speech banana as a graph line layer: the HL points are optionally swapped for a
 * customized banana, turned into curve points, then either converted to SPL by the conversion
 * provider or, on the HL scale, filled in at audiometric frequencies, and finally moved to the
 * frequency-weighting scale when asked. The shorter GetOverlay overload forwards with no frequency
 * weighting. A null input or a null customized result yields no layer, while a failed SPL
 * conversion throws.
 */
namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    using IxbeVel.Audiometry.ToneModel.Interface;
    using IxbeVel.Common.GlobalConfigurationModel.Interface;
    using IxbeVel.Pmm.CommonPresentation.Interface;
    using IxbeVel.Pmm.CommonPresentation.Utility;
    using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
    using IxbeVel.Pmm.Interface;
    using IxbeVel.Pmm.PmmConfigurationModel.Interface;
    using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
    using NorsaVel.GraphLibrary;
    using NorsaVel.GraphLibrary.Layers.Series;
    using NorsaVel.GraphLibrary.Shape;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media;

    public class SpeechBananaOverlay : AudiogramOverlay
    {
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Ear ear, FittingMode fittingMode, IHlPoints hltPoints, bool cutomizedSpeechBanana, Tone tone, Color color, Scale scale, IUclPredictionProvider uclPredictionProvider)
        {
            return GetOverlay(hlSplConversionProvider, ear, fittingMode, hltPoints, cutomizedSpeechBanana, tone, color, scale, uclPredictionProvider, FrequencyWeighting.NoFrequencyWeighting);
        }

        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Ear ear, FittingMode fittingMode, IHlPoints hltPoints, bool cutomizedSpeechBanana, Tone tone, Color color, Scale scale, IUclPredictionProvider uclPredictionProvider, FrequencyWeighting frequencyWeighting)
        {
            if (hltPoints == null)
            {
                return null;
            }

            var lineShape = new LineShape();
            lineShape.SetFormatting(new SolidColorBrush(color), 1, 0, null);

            // The customized banana is computed for the ear returned by GetTargetEar, while the
            // SPL conversion below still uses the ear that was passed in.
            if (cutomizedSpeechBanana)
            {
                hltPoints = PmmUtility.ConvertSpeechBanana(GetTargetEar(ear), fittingMode, hltPoints, tone, uclPredictionProvider, scale);

                if (hltPoints == null)
                {
                    return null;
                }
            }

            var curvePoints = ToCurvePoints(hltPoints);

            if (scale == Scale.Spl)
            {
                // The SPL path asks the provider for intermediate points, the HL path adds them
                // itself with CreateIntermediatePoints, and any other scale gets none.
                curvePoints = hlSplConversionProvider.Hl2Spl(curvePoints, ear, fittingMode, IntermediatePoints.Yes);

                if (curvePoints == null)
                {
                    // A null conversion result is raised as an exception rather than producing an
                    // empty layer.
                    throw new HlSplConversionException(Scale.Hl);
                }
            }
            else if (scale == Scale.Hl)
            {
                curvePoints = CreateIntermediatePoints(curvePoints.ToList());
            }

            if (frequencyWeighting == FrequencyWeighting.FrequencyWeighting)
            {
                curvePoints = PmmUtility.ConvertToFrequencyWeightingScale(curvePoints);
            }

            // Each curve point becomes a PointSymbol at its frequency and level, in list order.
            lineShape.SetLine(curvePoints.Select(GetSpeechBananaPoint));

            return lineShape;
        }

        /// <summary>
        /// Create intermediate points at the audiogram frequencies.
        /// </summary>
        /// <param name="arrayCurves">
        /// The values of the points to be interpolated between
        /// </param>
        /// <returns>
        /// CurvePoints for SpeechBanana
        /// </returns>
        private static List<CurvePoint> CreateIntermediatePoints(List<CurvePoint> arrayCurves)
        {
            // Result value
            var result = new List<CurvePoint>();

            // An empty or one-point list gives an empty result because the loop never runs. Each
            // pair writes both of its end points, so every inner input point appears twice in a
            // row: for points A, B, C with one audiometric frequency x between A and B and none
            // between B and C, the output is A, x, B, B, C.
            for (int i = 0; i < (arrayCurves.Count - 1); i++)
            {
                // Values of reference points
                var frequency1 = arrayCurves[i].Frequency;
                var frequency2 = arrayCurves[i + 1].Frequency;

                // An ascending pair takes the audiometric frequencies strictly between its ends in
                // series order; equal frequencies fall to the else branch, where that range is
                // empty and only the two points are added.
                if (frequency1 < frequency2)
                {
                    // The frequencies of the intermediate points
                    var frequencies = FrequencySeries.Audiometric.Where(x => x > frequency1 && x < frequency2).Select(x => (double)x);

                    // Empty array check
                    if (frequencies != null && frequencies.Any())
                    {
                        result.Add(arrayCurves[i]);

                        // The levels interpolated for all frequencies
                        foreach (var freq in frequencies)
                        {
                            // Interpolates against the whole curve, not just this pair. The pair's
                            // own end points are added around the audiometric frequencies
                            // strictly between them.
                            result.Add(new CurvePoint(freq, PmmUtility.Interpolate(freq, arrayCurves)));
                        }

                        result.Add(arrayCurves[i + 1]);
                    }
                    else
                    {
                        // No audiometric frequency lies strictly between the pair, so only its end
                        // points are copied.
                        result.Add(arrayCurves[i]);
                        result.Add(arrayCurves[i + 1]);
                    }
                }
                else
                {
                    // The frequencies of the intermediate points
                    var frequencies = FrequencySeries.Audiometric.Where(x => x > frequency2 && x < frequency1).Reverse().Select(x => (double)x);

                    // Empty array check
                    if (frequencies != null && frequencies.Any())
                    {
                        result.Add(arrayCurves[i]);

                        // The levels interpolated for all frequencies
                        foreach (var freq in frequencies)
                        {
                            // For a descending pair the frequencies were reversed to run high to
                            // low like the pair, and interpolation is given the whole curve
                            // reversed.
                            result.Add(new CurvePoint(freq, PmmUtility.Interpolate(freq, arrayCurves.ToArray().Reverse())));
                        }

                        result.Add(arrayCurves[i + 1]);
                    }
                    else
                    {
                        result.Add(arrayCurves[i]);
                        result.Add(arrayCurves[i + 1]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The third PointSymbol argument is left null; only frequency and level place the point.
        /// </summary>
        private ISymbol GetSpeechBananaPoint(CurvePoint point)
        {
            return new PointSymbol(point.Frequency, point.Level, null);
        }
    }
}

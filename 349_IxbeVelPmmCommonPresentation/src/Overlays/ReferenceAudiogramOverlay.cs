/*
 * Builds the graph line layers that draw one ear's reference audiogram: a threshold (Htl) curve
 * and an uncomfortable-level (Ucl) curve. The public GetOverlay calls GetAudiogramGraphLayer once
 * per level type and collects the results. Each layer takes its points from the tone audiogram.
 * The Ucl curve is extended with predicted values and then trimmed back to its measured frequency
 * span. The points are then converted to Spl or filled out with intermediate Hl points, optionally
 * frequency-weighted, and turned into symbols. Points at measured frequencies get provider
 * symbols, while inserted points get plain symbols.
 */
using System.Collections.Generic;
using System.Linq;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Audiometry.ToneModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleConfigurationModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.Hl2Spl.HlSplConverter.Interface;
using Scale = IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    public class ReferenceAudiogramOverlay:AudiogramOverlay
    {
        /// <summary>
        /// Same overlay with frequency weighting switched off.
        /// </summary>
        public IEnumerable<IGraphLayer> GetOverlay(IHlSplConversionProvider hlSplConversionProvider, IUclPredictionProvider udlPredictionProvider, IPmmSymbolProvider pmmSymbolProvider, Tone toneAudiogram, Ear ear, FittingMode fittingMode, System.Windows.Media.Color color, Scale scale, double yAxisMin)
        {
            return GetOverlay(hlSplConversionProvider, udlPredictionProvider, pmmSymbolProvider, toneAudiogram, ear, fittingMode, color,
                scale, yAxisMin, FrequencyWeighting.Off);
        }

        public IEnumerable<IGraphLayer> GetOverlay(IHlSplConversionProvider hlSplConversionProvider, IUclPredictionProvider udlPredictionProvider, IPmmSymbolProvider pmmSymbolProvider,
            Tone toneAudiogram, Ear ear, FittingMode fittingMode, System.Windows.Media.Color color, Scale scale, double yAxisMin, FrequencyWeighting frequencyWeighting)
        {
            var seriesList = new List<IGraphLayer>();

            // The Htl layer is added before the Ucl layer, so the result lists them in that order.
            var htlGraphSeries = GetAudiogramGraphLayer(hlSplConversionProvider, udlPredictionProvider, pmmSymbolProvider, toneAudiogram, ear, fittingMode, LevelType.Htl, color, scale, frequencyWeighting);
            if (htlGraphSeries != null)
            {
                seriesList.Add(htlGraphSeries);
            }
            var uclGraphSeries = GetAudiogramGraphLayer(hlSplConversionProvider, udlPredictionProvider, pmmSymbolProvider, toneAudiogram, ear, fittingMode, LevelType.Ucl, color, scale, frequencyWeighting);
            if (uclGraphSeries != null)
            {
                seriesList.Add(uclGraphSeries);
            }

            return seriesList;
        }

        /// <summary>
        /// Builds one line layer for the given level type, running extraction, Ucl prediction,
        /// scale conversion, weighting and symbol creation in that order.
        /// </summary>
        private IGraphLayer GetAudiogramGraphLayer(IHlSplConversionProvider hlSplConversionProvider, IUclPredictionProvider udlPredictionProvider,IPmmSymbolProvider pmmSymbolProvider, Tone toneAudiogram, Ear ear, FittingMode fittingMode, LevelType levelType, System.Windows.Media.Color color, Scale scale, FrequencyWeighting frequencyWeighting)
        {
            ToneTest referenceCurve = null;
            IEnumerable<CurvePoint> referenceCurvePoints = null;
            IEnumerable<CurvePoint> htlCurvePoints = null;

            if (levelType == LevelType.Htl)
            {
                referenceCurve = AudiogramUtility.GetHtlFromAudiogram(toneAudiogram, GetTargetEar(ear));
            }
            else if (levelType == LevelType.Ucl)
            {
                referenceCurve = AudiogramUtility.GetUclFromAudiogram(toneAudiogram, GetTargetEar(ear));
                
                // Htl points are also read for a Ucl curve because AddPredictedUcl takes them as
                // input; they stay null when the audiogram has no Htl points.
                var htlTest = AudiogramUtility.GetHtlFromAudiogram(toneAudiogram, GetTargetEar(ear));
                if (htlTest?.Points != null)
                {
                    htlCurvePoints = CurvePointConverter.ToCurvePoints(htlTest.Points);
                }
            }
            
            if (referenceCurve?.Points != null)
            {
                referenceCurvePoints = CurvePointConverter.ToCurvePoints(referenceCurve.Points);
            }
            else
            {
                // An empty list instead of null lets the later steps enumerate without null
                // checks.
                referenceCurvePoints = new List<CurvePoint>();
            }

            // Min and Max below would throw on an empty sequence, so prediction only runs when
            // measured Ucl points exist.
            if (levelType == LevelType.Ucl && referenceCurvePoints.Any())
            {
                // The bounds are taken before prediction. For example, if Ucl was measured from
                // 500 to 4000 Hz, predicted points at 250 or 8000 Hz are dropped below.
                var lowestFrequency = referenceCurvePoints.Min(x => x.Frequency);
                var highestFrequency = referenceCurvePoints.Max(x => x.Frequency);

                referenceCurvePoints =
                    UnusableAreaOverlay.AddPredictedUcl(referenceCurvePoints, htlCurvePoints, udlPredictionProvider, ear, fittingMode);
                if (referenceCurvePoints == null)
                {
                    referenceCurvePoints = new List<CurvePoint>();
                }
                else
                {
                    // The filter is lazy and is applied each time the sequence is enumerated
                    // later.
                    referenceCurvePoints = referenceCurvePoints.Where(x => x.Frequency >= lowestFrequency && x.Frequency <= highestFrequency);
                }
                
            }

            if (scale == Scale.Spl)
            {
                // A null result from the conversion raises HlSplConversionException, which is
                // built with Scale.Hl.
                referenceCurvePoints = hlSplConversionProvider.Hl2Spl(referenceCurvePoints, ear, fittingMode, IntermediatePoints.On);

                if (referenceCurvePoints == null)
                {
                    throw new HlSplConversionException(Scale.Hl);
                }
            }
            else if (scale == Scale.Hl)
            {
                // On the Hl scale, points are added at the audiometric frequencies between the
                // curve's first and last points.
                referenceCurvePoints = PmmUtility.GetIntermediatepoints(referenceCurvePoints, GetIntermediateFrequencies(referenceCurvePoints));
            }

            if (frequencyWeighting == FrequencyWeighting.On)
            {
                // Weighting is applied after scale conversion, so it acts on the Spl or
                // interpolated Hl values.
                referenceCurvePoints = PmmUtility.ConvertToFrequencyWeightingScale(referenceCurvePoints); 
            }

            // The unconverted measured points are passed so GetSymbolsList can tell measured
            // frequencies apart from inserted ones.
            var mcSymbols = GetSymbolsList(referenceCurvePoints, referenceCurve?.Points, pmmSymbolProvider, ear, levelType);

            // The line thickness is 1 and the symbol size is 10.
            return CreateLineLineSerieLayer(mcSymbols, color, 1, 10);
        }

        private List<double> GetIntermediateFrequencies(IEnumerable<CurvePoint> referenceCurvePoints)
        {
            // The range uses the first and last points, so it assumes the points are in ascending
            // frequency order; the lower bound is truncated to an int.
            int freq1 = (int)referenceCurvePoints.FirstOrDefault().Frequency;
            double freq2 = referenceCurvePoints.LastOrDefault().Frequency;
            
            var IntermediateFrequencies = new List<double>();
            IntermediateFrequencies.AddRange(FrequencySeries.Audiometric.Where(x => x >= freq1 && x <= freq2).Select(y => (double)y));
            
            return IntermediateFrequencies;
        }

        private List<ISymbol> GetSymbolsList(IEnumerable<CurvePoint> curve, IEnumerable<TonePoint> orgCurve, IPmmSymbolProvider pmmSymbolProvider, Ear ear, LevelType levelType)
        {
            var iSymbols = new List<ISymbol>();
            foreach (var point in curve)
            {
                // A point gets a provider symbol only when its frequency exactly equals a measured
                // frequency; orgCurve is searched again for every point.
                if (orgCurve != null && orgCurve.Any(x => x.Frequency == point.Frequency))
                {
                    iSymbols.Add(pmmSymbolProvider.GetSymbol(point.Frequency, point.Level, ear, levelType));
                }
                else
                {
                    // Interpolated, predicted or converted points at unmeasured frequencies get a
                    // plain symbol that has only a position.
                    iSymbols.Add(new PmmSymbol(point.Frequency, point.Level));
                }
            }
            return iSymbols;
        }

        private IGraphLayer CreateLineLineSerieLayer(IEnumerable<ISymbol> points, System.Windows.Media.Color color, double lineThickness, double symbolSize)
        {
            LineShape line = new LineShape();
            // The same brush colors both the line and its symbols.
            line.SetFormatting(new System.Windows.Media.SolidColorBrush(color), lineThickness, symbolSize);
            line.SetLine(points);
            return line;
        }
    }
}

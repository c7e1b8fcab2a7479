/*
 * Builds a scatter layer of compression-ratio labels for a Rear or FreeStyle measurement.
 * GetOverlay asks CompressionRatioConverter for a frequency-to-ratio map at one-octave or
 * one-third-octave resolution, using the probe and reference mic dynamic curves. GetSymbolsList
 * then places one rounded ratio label per map frequency. Each label's level comes from the probe
 * dynamic curve: widened over a window of neighbouring points for dense curves, pushed outside the
 * curve by Margin, and converted to HL when the HL scale is shown. Missing curves yield null, and
 * a failed HL conversion throws HlSplConversionException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using NorsaVel.GraphLibrary;
using NorsaVel.GraphLibrary.Layers.Series;
using NorsaVel.GraphLibrary.Shape;
using IxbeVel.Pmm.CommonPresentation.Interface;
using IxbeVel.Pmm.CommonPresentation.Utility;
using IxbeVel.Pmm.FreeStyleModel.Interface;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.RearModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Overlays
{
    /// <summary>
    /// Compression Ratio Overlay
    /// </summary>
    public class CompressionRatioOverlay : PmmGraphOverlay
    {
        #region Constants

        /// <summary>
        /// Distance in level units that each label is moved outside the curve: CreateCurvePoints
        /// adds it above High or subtracts it below Low.
        /// </summary>
        private const double Margin = 1.5d;

        #endregion

        #region Methods

        /// <summary>
        /// Returns null when the measurement is neither a Rear nor a FreeStyle measurement, or when
        /// either of its dynamic curves is empty. Ratios always come from measurement, while label
        /// positions come from customMeasurement's probe curve when one is passed.
        /// </summary>
        public IGraphLayer GetOverlay(IHlSplConversionProvider hlSplConversionProvider, Measurement measurement, CompressionRatioResolution resolution, Scale scale, Color color, Ear ear, FittingMode fittingMode, Measurement customMeasurement = null)
        {
            // GetCompressionRatio fills this list as a side effect, so it must be read only after
            // that call.
            var probeDynamicCurvePoints = new List<DynamicCurvePoint>();
            var frequencyToRatio = GetCompressionRatio(measurement, resolution, probeDynamicCurvePoints);
            // A non-null customMeasurement is cast directly to FreeStyleMeasurement, so it must be
            // of that type. The cast runs before the null check on frequencyToRatio.
            var customProbeDynamicCurvePoints = customMeasurement == null ? probeDynamicCurvePoints : ((FreeStyleMeasurement)customMeasurement).ProbeMicDynamicCurve.ToList();
            if (frequencyToRatio == null)
            {
                return null;
            }

            return GetLineSeries(hlSplConversionProvider, customProbeDynamicCurvePoints, frequencyToRatio, resolution, scale, color, ear, fittingMode);
        }

        /// <summary>
        /// Gets compression ratio
        /// </summary>
        /// <param name="measurement">The device measurement</param>
        /// <param name="resolution">Resolution</param>
        /// <param name="probeDynamicCurvePoints"></param>
        /// <returns></returns>
        private Dictionary<int, Tuple<double, int>> GetCompressionRatio(Measurement measurement, CompressionRatioResolution resolution, List<DynamicCurvePoint> probeDynamicCurvePoints)
        {
            List<DynamicCurvePoint> refMicDynamicCurvePoints = new List<DynamicCurvePoint>();
            // Copies the probe and reference mic dynamic curves. Any other measurement type leaves
            // both lists empty, which leads to the null return below.
            if (measurement is RearMeasurement)
            {
                probeDynamicCurvePoints.AddRange((measurement as RearMeasurement).ProbeMicDynamicCurve);
                refMicDynamicCurvePoints.AddRange((measurement as RearMeasurement).RefMicDynamicCurve);
            }
            else if (measurement is FreeStyleMeasurement)
            {
                probeDynamicCurvePoints.AddRange((measurement as FreeStyleMeasurement).ProbeMicDynamicCurve);
                refMicDynamicCurvePoints.AddRange((measurement as FreeStyleMeasurement).RefMicDynamicCurve);
            }

            if (probeDynamicCurvePoints.Count == 0 || refMicDynamicCurvePoints.Count == 0)
            {
                return null;
            }

            Dictionary<int, Tuple<double, int>> frequencyToRatio;
            // Each map key is a frequency, and Item1 of its value is the ratio shown as a label. A
            // resolution other than One or OneThird throws.
            switch (resolution)
            {
                case CompressionRatioResolution.One:
                    frequencyToRatio = CompressionRatioConverter.GetOneOctave(probeDynamicCurvePoints, refMicDynamicCurvePoints);
                    break;
                case CompressionRatioResolution.OneThird:
                    frequencyToRatio = CompressionRatioConverter.GetOneThirdOctave(probeDynamicCurvePoints, refMicDynamicCurvePoints);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            return frequencyToRatio;
        }

        /// <summary>
        /// Get line series
        /// </summary>
        /// <param name="hlSplConversionProvider">IHlSplConversionProvider</param>
        /// <param name="probeDynamicCurvePoints">dynamic curve points</param>
        /// <param name="frequencyToRatio">frequency to compression ratio</param>
        /// <param name="resolution">measurement resolution</param>
        /// <param name="scale">scale</param>
        /// <param name="color">curve color</param>
        /// <param name="ear">ear</param>
        /// <param name="fitttingMode">fitting mode</param>
        /// <returns>returns IGraphLayer</returns>
        private IGraphLayer GetLineSeries(IHlSplConversionProvider hlSplConversionProvider, List<DynamicCurvePoint> probeDynamicCurvePoints, Dictionary<int, Tuple<double, int>> frequencyToRatio, CompressionRatioResolution resolution, Scale scale, Color color, Ear ear, FittingMode fitttingMode)
        {
            List<ISymbol> symbols;
            // One-third-octave resolution turns on the alternating label placement in
            // CreateCurvePoints.
            switch (resolution)
            {
                case CompressionRatioResolution.One:
                    symbols = GetSymbolsList(hlSplConversionProvider, probeDynamicCurvePoints, scale, frequencyToRatio, ear, fitttingMode, color);
                    break;
                case CompressionRatioResolution.OneThird:
                    symbols = GetSymbolsList(hlSplConversionProvider, probeDynamicCurvePoints, scale, frequencyToRatio, ear, fitttingMode, color, true);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(resolution.ToString(), resolution, null);
            
            }

            ScatterShape scatterShape = new ScatterShape
            {
                UseCenterConversion = true,
                SymbolSize = 5
            };
            scatterShape.SetSymbols(symbols);
            return scatterShape;
        }

        /// <summary>
        /// Gets symbol list
        /// </summary>
        /// <param name="hlSplConversionProvider"></param>
        /// <param name="dynamicCurvePoints"></param>
        /// <param name="scale"></param>
        /// <param name="frequencyToRatio"></param>
        /// <param name="ear"></param>
        /// <param name="fittingMode"></param>
        /// <param name="color"></param>
        /// <param name="isOneThirdOctave"></param>
        /// <returns></returns>
        /// <exception cref="HlSplConversionException"></exception>
        private List<ISymbol> GetSymbolsList(IHlSplConversionProvider hlSplConversionProvider, IReadOnlyCollection<DynamicCurvePoint> dynamicCurvePoints, Scale scale, Dictionary<int, Tuple<double, int>> frequencyToRatio, Ear ear, FittingMode fittingMode, Color color, bool isOneThirdOctave = false)
        {
            List<ISymbol> symbols = new List<ISymbol>();

            // Label positions are first built on the SPL curve and only then converted. In the HL
            // case the offset is therefore taken from Low before conversion.
            IEnumerable<DynamicCurvePoint> customDynamicPoints = CreateCustomDynamicPoints(dynamicCurvePoints, frequencyToRatio);
            IEnumerable<CurvePoint> curvePoints = CreateCurvePoints(customDynamicPoints, scale, isOneThirdOctave);
            
            if (scale == Scale.HL)
            {
                // A null result from the provider is treated as a failed conversion and raised as
                // HlSplConversionException for SPL.
                curvePoints = hlSplConversionProvider.Spl2Hl(curvePoints, ear, fittingMode);
                if (curvePoints == null)
                {
                    throw new HlSplConversionException(Scale.SPL);
                }
            }

            foreach (KeyValuePair<int, Tuple<double, int>> ratioPair in frequencyToRatio)
            {
                // Looks up the curve point whose frequency equals the map key exactly. A point
                // with Frequency 0 gets no label.
                CurvePoint point = curvePoints.FirstOrDefault(x => x.Frequency == ratioPair.Key);
                if (point.Frequency != 0)
                {
                    // The ratio is rounded to one decimal, so 2.25 becomes 2.3. It is printed with
                    // the invariant culture, so the decimal separator does not follow the user's
                    // locale.
                    double roundOffValue = GetRoundOffValue(ratioPair.Value.Item1);
                    XamlSymbolViewModel xamlSymbolViewModel = new XamlSymbolViewModel(roundOffValue.ToString(CultureInfo.InvariantCulture), new SolidColorBrush(color), 10);
                    double level = point.Level;
                    PmmSymbol symbol = new PmmSymbol(point.Frequency, level, xamlSymbolViewModel);
                    symbols.Add(symbol);
                }
            }
            return symbols;
        }

        /// <summary>
        /// Creates custom dynamic points
        /// </summary>
        /// <param name="dynamicCurvePoints"></param>
        /// <param name="frequencyToRatio"></param>
        /// <returns></returns>
        private static IEnumerable<DynamicCurvePoint> CreateCustomDynamicPoints(IReadOnlyCollection<DynamicCurvePoint> dynamicCurvePoints,
            Dictionary<int, Tuple<double, int>> frequencyToRatio)
        {
            List<DynamicCurvePoint> listOfDynamicPoints = new List<DynamicCurvePoint>();
            // High and Low values are copied to arrays once, so the window lookups below can index
            // them directly.
            var highDbArray = dynamicCurvePoints.Select(x => x.High).ToArray();
            var lowDbArray = dynamicCurvePoints.Select(x => x.Low).ToArray();
            foreach (var frequencyRatioValue in frequencyToRatio)
            {
                // This is the index of the curve point at the map frequency, or -1 when none
                // matches. With -1 the window below covers only indices 0 to 2.
                int indexKey = dynamicCurvePoints.ToList().FindIndex(a => a.Frequency == frequencyRatioValue.Key);

                // Curves of at least 161 points use the highest High and lowest Low over an
                // 8-point window around the frequency as the label's range. Shorter curves use the
                // point at exactly that frequency.
                if (dynamicCurvePoints.Count >= 161)
                {
                    var maxDb = CreateAnArray(highDbArray, indexKey, 8).Max();
                    var minDb = CreateAnArray(lowDbArray, indexKey, 8).Min();

                    // Builds a point at the map frequency from the window's min and max, with NaN
                    // as the last value.
                    listOfDynamicPoints.Add(new DynamicCurvePoint(frequencyRatioValue.Key, minDb, maxDb, double.NaN));
                }
                else
                {
                    listOfDynamicPoints.Add(dynamicCurvePoints.FirstOrDefault(x => x.Frequency == frequencyRatioValue.Key));
                }
            }
            return listOfDynamicPoints;
        }

        /// <summary>
        /// Converts dynamic points to curve points
        /// </summary>
        /// <param name="dynamicPoints">Dynamic Curve Points</param>
        /// <param name="scale">Scale</param>
        /// <param name="isOneThirdOcatve">Whether to create one third octave curve points or not</param>
        /// <returns>curve points</returns>
        private IEnumerable<CurvePoint> CreateCurvePoints(IEnumerable<DynamicCurvePoint> dynamicPoints, Scale scale, bool isOneThirdOcatve)
        {
            List <CurvePoint> curvePoints = new List<CurvePoint>();
            // checkHigh starts true for SPL and false for HL, which chooses between above-High and
            // below-Low placement.
            bool checkHigh = scale == Scale.SPL;
            foreach (var item in dynamicPoints)
            {
                CurvePoint point;
                if (isOneThirdOcatve)
                {
                    // For one-third octave the side flips after every point. In SPL the first
                    // label sits at High + 1.5 (High 80 gives 81.5) and the second at Low - 1.5
                    // (Low 60 gives 58.5), and so on. In HL the sequence starts below Low.
                    point = new CurvePoint(item.Frequency, checkHigh ? item.High + Margin : item.Low - Margin);
                    checkHigh = !checkHigh;
                }
                else
                {
                    // For one octave every label is on the same side: above High in SPL, below Low
                    // in HL.
                    point = new CurvePoint(item.Frequency, scale == Scale.SPL ? item.High + Margin : item.Low - Margin);
                }
                curvePoints.Add(point);
            }
            return curvePoints;
        }

        /// <summary>
        /// Rounds off one third octave value
        /// </summary>
        /// <param name="compressionRatio"></param>
        /// <returns></returns>
        private static double GetRoundOffValue(double compressionRatio)
        {
            // AwayFromZero rounds midpoints away from zero, so 2.25 gives 2.3. The default
            // banker's rounding would give 2.2.
            return Math.Round(compressionRatio, 1, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Creates array
        /// </summary>
        /// <param name="srcCB"></param>
        /// <param name="keyMidIndex"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        private static double[] CreateAnArray(double[] srcCB, int keyMidIndex, int count)
        {
            // Copies values from srcCB at indices keyMidIndex-4 through keyMidIndex+3; the loop is
            // fixed to this 8-wide window. For example, keyMidIndex 10 copies indices 6 to 13, and
            // keyMidIndex 2 copies indices 0 to 5, leaving the last two slots at 0.0.
            var destinationArray = new double[count];
            var desIndex = 0;
            for (var index = keyMidIndex - 4; index < keyMidIndex + 4; index++)
            {
                // Indices from 161 up are skipped, leaving trailing slots at 0.0. Negative
                // indices are skipped as well.
                if (index >= 0 && index < 161)
                {
                    destinationArray[desIndex] = srcCB[index];
                    desIndex++;
                }
            }

            var list = new List<double>(destinationArray);
            // Drops any slot equal to int.MaxValue before returning, so the result may be shorter
            // than count.
            list.RemoveAll(a => a.Equals(int.MaxValue));
            return list.ToArray();
        }
        #endregion
    }
}

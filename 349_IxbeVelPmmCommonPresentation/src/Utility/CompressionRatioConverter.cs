/*
 * Turns dynamic curve points, each with Low, High and Peak levels in dB at a frequency, into
 * per-band compression ratios for a probe and a reference microphone. Each curve is first padded
 * in the 10 kHz third-octave band and then regrouped into third-octave bands. For octave output,
 * those bands are regrouped again into octave bands. Levels inside a band are combined by power
 * summation, not by averaging. Calculate then pairs probe and reference bands by centre frequency
 * and divides the reference High–Low span by the probe span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    public class CompressionRatioConverter
    {
        /// <summary>
        /// Third-octave bands keyed by centre frequency; each covers Lower up to but not including
        /// Higher, and neighbouring bands share an edge, so every frequency from 89 up to 11000
        /// falls in exactly one band.
        /// </summary>
        public static Dictionary<int, CrossFrequencies> thirdOctaveRanges = new Dictionary<int, CrossFrequencies>()
        {
            {100, new CrossFrequencies(89, 110)},
            {125, new CrossFrequencies(110, 138)},
            {160, new CrossFrequencies(138, 177)},
            {200, new CrossFrequencies(177, 221)},
            {250, new CrossFrequencies(221, 276)},
            {315, new CrossFrequencies(276, 350)},
            {400, new CrossFrequencies(350, 443)},
            {500, new CrossFrequencies(443, 552)},
            {630, new CrossFrequencies(552, 700)},
            {800, new CrossFrequencies(700, 887)},
            {1000, new CrossFrequencies(887, 1105)},
            {1250, new CrossFrequencies(1105, 1380)},
            {1600, new CrossFrequencies(1380, 1775)},
            {2000, new CrossFrequencies(1775, 2210)},
            {2500, new CrossFrequencies(2210, 2760)},
            {3150, new CrossFrequencies(2760, 3500)},
            {4000, new CrossFrequencies(3500, 4435)},
            {5000, new CrossFrequencies(4435, 5524)},
            {6300, new CrossFrequencies(5524, 6999)},
            {8000, new CrossFrequencies(6999, 8874)},
            {10000, new CrossFrequencies(8874, 11000)},
        };

        /// <summary>
        /// The edges match third-octave edges, so each octave holds three third-octave centres; for
        /// example the 1000 band [700, 1380) takes the 800, 1000 and 1250 bands.
        /// </summary>
        public static Dictionary<int, CrossFrequencies> octaveRanges = new Dictionary<int, CrossFrequencies>()
        {
            {125, new CrossFrequencies(89, 177)},
            {250, new CrossFrequencies(177, 350)},
            {500, new CrossFrequencies(350, 700)},
            {1000, new CrossFrequencies(700, 1380)},
            {2000, new CrossFrequencies(1380, 2760)},
            {4000, new CrossFrequencies(2760, 5524)},
            {8000, new CrossFrequencies(5524, 11000)},
        };

        /// <summary>
        /// Returns, per octave centre frequency, the rounded compression ratio and the probe's High
        /// level cast to int.
        /// </summary>
        public static Dictionary<int, Tuple<double, int>> GetOneOctave(IEnumerable<DynamicCurvePoint> probeMicCurve, IEnumerable<DynamicCurvePoint> refMicCurve)
        {
            List<DynamicCurvePoint> oneOctaveProbeMic = ConvertToOctaveResolution(probeMicCurve);
            IEnumerable<DynamicCurvePoint> oneOctaveRefMic = ConvertToOctaveResolution(refMicCurve);
            return Calculate(oneOctaveProbeMic, oneOctaveRefMic);
        }

        public static Dictionary<int, Tuple<double, int>> GetOneThirdOctave(IEnumerable<DynamicCurvePoint> probeMicCurve, IEnumerable<DynamicCurvePoint> refMicCurve)
        {
            var oneOctaveProbeMic = ConvertToThirdOctaveResolution(probeMicCurve);
            var oneOctaveRefMic = ConvertToThirdOctaveResolution(refMicCurve);

            return Calculate(oneOctaveProbeMic, oneOctaveRefMic);
        }

        private static Dictionary<int, Tuple<double, int>> Calculate(IEnumerable<DynamicCurvePoint> oneOctaveProbeMic,
            IEnumerable<DynamicCurvePoint> oneOctaveRefMic)
        {
            var result = new Dictionary<int, Tuple<double, int>>();
            foreach (var probePoint in oneOctaveProbeMic)
            {
                // Bands are paired by exact centre frequency, and a probe band with no reference
                // band at that frequency is left out of the result.
                var refPoint = oneOctaveRefMic.FirstOrDefault(x => x.Frequency == probePoint.Frequency);
                if (refPoint != null)
                {
                    double ratio = CalculateCompressionRatio(probePoint, refPoint);
                    // NaN occurs when both spans round to 0 (0/0); such bands are dropped.
                    if (!double.IsNaN(ratio))
                    {
                        // The cast truncates toward zero, so a High of 72.9 is stored as 72.
                        result.Add(probePoint.Frequency, new Tuple<double, int>(ratio, (int)probePoint.High));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Both spans are rounded to 0.1 dB before dividing, and the quotient is rounded again;
        /// reference High 80, Low 50 gives 30, probe High 70, Low 55 gives 15, and the ratio is
        /// 2.0.
        /// </summary>
        private static double CalculateCompressionRatio(DynamicCurvePoint probePoint, DynamicCurvePoint refPoint)
        {
            double refOutput = Math.Round(refPoint.High - refPoint.Low, 1);
            double probeOutput = Math.Round(probePoint.High - probePoint.Low, 1);
            return Math.Round(refOutput / probeOutput, 1);
        }

        public static List<DynamicCurvePoint> ConvertToThirdOctaveResolution(IEnumerable<DynamicCurvePoint> source)
        {
            // Addition of 10 kHz values extension
            source = Compensate10kHzValuesFor3rdOctaveCalculation(source);
            return ConvertToResolution(source, thirdOctaveRanges);
        }

        public static List<DynamicCurvePoint> ConvertToOctaveResolution(IEnumerable<DynamicCurvePoint> source)
        {
            // Addition of 10 kHz values extension
            source = Compensate10kHzValuesFor3rdOctaveCalculation(source);
            
            // Exact same calculation should be applied latest with 1/3 octave resolution, then follow 1 oct
            source = ConvertToResolution(source, thirdOctaveRanges);

            // The third-octave points sit at their centre frequencies, each inside one octave
            // range, so this pass power-sums three third-octave levels per octave.
            return ConvertToResolution(source, octaveRanges);
        }

        private static List<DynamicCurvePoint> ConvertToResolution(IEnumerable<DynamicCurvePoint> source, Dictionary<int, CrossFrequencies> resolutionRanges)
        {
            var result = new List<DynamicCurvePoint>();

            foreach (var item in resolutionRanges)
            {
                var pointsWithinRange = source.Where(x => x.Frequency >= item.Value.Lower && x.Frequency < item.Value.Higher);
                // Bands with no points are omitted, so the output can be shorter than the range
                // table; Low, High and Peak are power-summed separately.
                if (pointsWithinRange.Any())
                {
                    DynamicCurvePoint dynamicCurvePoint = new DynamicCurvePoint(item.Key,
                                                                                SumOfPoints(pointsWithinRange.Select(x => x.Low)), 
                                                                                SumOfPoints(pointsWithinRange.Select(x => x.High)), 
                                                                                SumOfPoints(pointsWithinRange.Select(x => x.Peak)));

                    result.Add(dynamicCurvePoint);
                }
            }

            return result;
        }

      
        /// <summary>
        /// With two or more real points in the 10 kHz band, appends 8 minus that count synthetic
        /// points at 10100, 10200 and onward, each carrying the power average of the real points in
        /// dB; three real points add five at 10100 to 10500. With eight or more real points,
        /// nothing is appended, but a copied list is still returned.
        /// </summary>
        private static IEnumerable<DynamicCurvePoint> Compensate10kHzValuesFor3rdOctaveCalculation(IEnumerable<DynamicCurvePoint> source)
        {
            // Here the lower edge is exclusive, unlike in ConvertToResolution, so a point at
            // exactly 8874 is counted there but not here.
            var points10kHzLevel = source.Where(x => x.Frequency > thirdOctaveRanges[10000].Lower && x.Frequency < thirdOctaveRanges[10000].Higher);
            int realPointsCount = points10kHzLevel.Count();
            if (realPointsCount == 0)
            {
                return source; // no points within range, no sense to extend them
            }

            if (realPointsCount == 1)
            {
                //Ignore extension as 10kHz is too far away
                return source;
            }

            double sum10kHzLowPower = points10kHzLevel.Sum(y => CalculatePower(y.Low));
            double sum10kHzHighPower = points10kHzLevel.Sum(y => CalculatePower(y.High));
            double sum10kHzPeakPower = points10kHzLevel.Sum(y => CalculatePower(y.Peak));

            // Averaging is done in power: 60 dB and 70 dB give (10^6 + 10^7) / 2 = 5.5×10^6, about
            // 67.4 dB, not 65.
            double averagedLowPower = CalculatedBNoRounding(sum10kHzLowPower/realPointsCount);
            double averagedHighPower = CalculatedBNoRounding(sum10kHzHighPower/realPointsCount);
            double averagedPeakPower = CalculatedBNoRounding(sum10kHzPeakPower/realPointsCount);

            int gapesToExtend = 8 - realPointsCount;
            var extendedList = source.ToList();

            for (int i = 0; i < gapesToExtend; i++)
            {
                extendedList.Add(new DynamicCurvePoint(10100 + i*100,
                    averagedLowPower,
                    averagedHighPower,
                    averagedPeakPower
                ));
            }

            return extendedList;
        }

        /// <summary>
        /// Converts each dB value to power, sums them and returns the total in dB rounded to 0.1,
        /// skipping NaN; two 60 dB values give 2×10^6, which is 63.0 dB. If every value is NaN, the
        /// sum stays 0 and the result is negative infinity.
        /// </summary>
        private static double SumOfPoints(IEnumerable<double> pointsWithinRange)
        {
            var sumPower = 0d;
            foreach(var value in pointsWithinRange)
            {
                if (double.IsNaN(value))
                {
                    continue;
                }

                sumPower += CalculatePower(value);
            }

            return CalculatedB(sumPower);
        }

        private static double CalculatePower(double dBvalue)
        {
            return Math.Pow(10, (dBvalue / 10));
        }

        private static double CalculatedBNoRounding(double powerValue)
        {
            return Math.Log10(powerValue) * 10;
        }

        private static double CalculatedB(double powerValue)
        {
            return Math.Round(Math.Log10(powerValue) * 10, 1, MidpointRounding.AwayFromZero);
        }
    }
}

/*
 * Computes a weighted average hearing level from tone points using per-frequency factors, and
 * rounds it to a whole number. Calculate first asks CanCalculate whether every frequency with a
 * nonzero factor has a valid point marked NoResponse or OutsideScale, and returns null if not. It
 * then sums level times factor over all points whose frequency gets a nonzero factor from
 * FindFactor, and divides by the sum of those factors.
 */
using IxbeVel.Audiometry.ToneModel.Interface.Measurements;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxbeVel.Audiometry.TonePresentation.ViewModel.PtaTable
{
    public class PtaCalculator
    {
        public double? Calculate(ToneTest toneTest, IEnumerable<IxbeVel.Audiometry.ToneConfigurationModel.Interface.FrequencyMultiplier> ptaFrequencyMultipliers)
        {
            if (!CanCalculate(toneTest, ptaFrequencyMultipliers))
                return null;
            double sumOfEnabledFrequenciesFactors = 0;
            double factorAmplThresholdProduct = 0;
            // Points are summed regardless of their response, and duplicate frequencies each add
            // their level and factor.
            foreach (TonePoint threshold in toneTest.Points)
            {
                double factor = FindFactor(threshold.Frequency, ptaFrequencyMultipliers);
                if (factor != 0 && IsValidIntensity(threshold.Intensity))
                {
                    sumOfEnabledFrequenciesFactors = sumOfEnabledFrequenciesFactors + factor;
                    factorAmplThresholdProduct += threshold.Intensity.Level * factor;
                }
            }
            // When no multiplier has a nonzero factor, both sums stay zero, 0/0 gives NaN, and the
            // method returns 0 instead.
            var pta = (factorAmplThresholdProduct / sumOfEnabledFrequenciesFactors);
            if (double.IsNaN(pta))
                return 0;
            // Levels 20 and 25 with factors 1 and 1 give 22.5, which rounds to 23 here rather than
            // to the banker's 22.
            pta = Math.Round(pta, 0, MidpointRounding.AwayFromZero);
            return (int)pta;
        }
        /// <summary>
        /// Returns the factor of the first multiplier with exactly this frequency, or 0, which the
        /// caller treats as a frequency left out of the average.
        /// </summary>
        private double FindFactor(double frequency, IEnumerable<IxbeVel.Audiometry.ToneConfigurationModel.Interface.FrequencyMultiplier> ptaFrequencyMultipliers)
        {
            foreach (var multiplier in ptaFrequencyMultipliers)
            {
                if (multiplier.Frequency == frequency)
                {
                    return multiplier.Factor;
                }
            }
            return 0;
        }
        private bool CanCalculate(ToneTest toneTest, IEnumerable<IxbeVel.Audiometry.ToneConfigurationModel.Interface.FrequencyMultiplier> ptaFrequencyMultipliers)
        {
            if (IsToneTestNullOrEmpty(toneTest) || IsCollectionNullOrEmpty(ptaFrequencyMultipliers))
                return false;
            // A multiplier with a zero factor imposes no requirement on the points.
            foreach (var multiplier in ptaFrequencyMultipliers)
            {
                if (multiplier.Factor != 0)
                {
                    var found = false;
                    foreach (var point in toneTest.Points)
                    {
                        if (point.Frequency == multiplier.Frequency && IsValidIntensity(point.Intensity))
                        {
                            if (point.Response == Response.NoResponse || point.Response == Response.OutsideScale)
                            {
                                found = true;
                                break;
                            }
                        }
                    }
                    if (!found)
                        return false;
                }
            }
            return true;
        }
        bool IsValidIntensity(IxbeVel.Audiometry.Interface.Intensity intensity)
        {
            return intensity != null && !(double.IsNaN(intensity.Level));
        }
        bool IsToneTestNullOrEmpty(ToneTest toneTest)
        {
            return toneTest == null || IsCollectionNullOrEmpty(toneTest.Points);
        }
        bool IsCollectionNullOrEmpty<T>(IEnumerable<T> collection)
        {
            // Count() walks the entire sequence just to decide whether it is empty.
            return collection == null || collection.Count() == 0;
        }
    }
}

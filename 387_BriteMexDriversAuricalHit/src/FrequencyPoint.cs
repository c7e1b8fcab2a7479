/*
 * Holds one frequency-response reading, with Gain derived from it. Equality compares the three
 * values exactly. Static helpers pick the point with the highest output and average the outputs on
 * a power scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.SoundCardIO;

namespace BriteMex.Drivers.AuricalHit
{
    public class FrequencyPoint
    {
        public FrequencyPoint(double freq, double input, double output)
        {
            this.Freq = freq;
            this.Input = input;
            this.Output = output;
        }

        public double Freq { get; private set; }
        public double Input { get; private set; }
        public double Output { get; private set; }
        /// <summary>
        /// E.g. input 60 and output 85 give a gain of 25.
        /// </summary>
        public double Gain { get { return Output - Input; } }

        public override string ToString()
        {
            return string.Format("F= {0}, I= {1}, O= {2}, ", Freq, Input, Output);
        }

        public override bool Equals(object obj)
        {
            var matchObj = obj as FrequencyPoint;
            if (matchObj == null)
                return false;
            return Freq == matchObj.Freq && Input == matchObj.Input && Output == matchObj.Output;
        }

        public override int GetHashCode()
        {
            // Each component is rounded, so equal points always hash equal; e.g. 1000, 60 and 75
            // give 1000*4242 + 60*42 + 75 = 4,244,595.
            return (int)(Math.Round(this.Freq) * 4242 + Math.Round(this.Input) * 42 + Math.Round(this.Output));
        }

        /// <summary>
        /// Returns the maximum value.
        /// </summary>
        public static FrequencyPoint GetMaximum(IEnumerable<FrequencyPoint> freqPoints)
        {
            // An empty input returns this all-NaN point, never null.
            FrequencyPoint max = new FrequencyPoint(double.NaN, double.NaN, double.NaN);
            foreach (FrequencyPoint fp in freqPoints)
            {
                // A NaN output never replaces a real maximum, but the first point is taken while
                // max is still NaN.
                if (double.IsNaN(max.Output) || fp.Output > max.Output)
                {
                    max = fp;
                }
            }
            return max;
        }

        public static double GetTotalAverage(List<FrequencyPoint> fps)
        {
            if (!fps.Any())
                throw new ArgumentException("GetTotalAverage says: The input collection is empty!");

            return GetTotalAverage(fps.Select(frequencyPoint => frequencyPoint.Output));
        }

        private static double GetTotalAverage(IEnumerable<double> outputValues)
        {
            var enumOutputValues = outputValues.ToList();
            // Converts each output with dBToAbsSq, averages the results and converts back with
            // AbsSqTodB, passing double.MinValue as its second argument.
            return DspLib.AbsSqTodB(enumOutputValues.Select(DspLib.dBToAbsSq).Sum() / enumOutputValues.Count(), double.MinValue);
        }
    }
}

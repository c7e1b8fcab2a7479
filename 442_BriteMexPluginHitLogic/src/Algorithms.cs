/*
 * Computes total harmonic distortion as a percentage: the square root of the summed power of
 * harmonics two to four over the power at the fundamental, times 100. One path takes raw FFT
 * magnitudes with a bin width in hertz and sums a window of bins around each harmonic. The other
 * takes a FreeStyleSingleTone measurement's frequency curve, sorts it by frequency, finds the
 * point nearest each harmonic and sums that point with its two neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteMex.Drivers.AuricalHit;
using BriteMex.SoundCardIO;
using BriteMex.Plugin.Hit.Logic.Data;

namespace BriteMex.Plugin.Hit.Logic {

    public static class Algorithms {
        /// <summary>
        /// Sums squared magnitudes from index minus width to index plus width, clamped to the list
        /// bounds; an index far past the end leaves lo above hi, so the loop does not run and the
        /// sum is 0.
        /// </summary>
        private static double SumSq(IList<double> rawfft, int index, int width) {
            double sum = 0;
            int lo = index - width;
            int hi = index + width;
            if(lo < 0)
                lo = 0;
            if(hi >= rawfft.Count)
                hi = rawfft.Count - 1;
            for(int i = lo; i <= hi; i++) {
                double val = rawfft[i];
                sum += val * val;
            }
            return sum;
        }

        public static double FindThdPct(IList<double> rawfft, double frequencyResolution, double frequency) {
            // The half-width of each window is the number of bins in 50 Hz, at least one; with 10
            // Hz bins it is 5, so each harmonic sums 11 bins. Convert.ToInt32 rounds halves to
            // even.
            int baseIndex = Convert.ToInt32(50.0 / frequencyResolution);
            if(baseIndex < 1)
                baseIndex = 1;
            // With 10 Hz bins, a 1000 Hz tone maps to bins 100, 200, 300 and 400 for the
            // fundamental and harmonics two to four.
            int index = Convert.ToInt32(frequency / frequencyResolution);
            int index2 = Convert.ToInt32(frequency * 2.0 / frequencyResolution);
            int index3 = Convert.ToInt32(frequency * 3.0 / frequencyResolution);
            int index4 = Convert.ToInt32(frequency * 4.0 / frequencyResolution);

            double baseLevel = SumSq(rawfft, index, baseIndex);
            double h2Level = SumSq(rawfft, index2, baseIndex);
            double h3Level = SumSq(rawfft, index3, baseIndex);
            double h4Level = SumSq(rawfft, index4, baseIndex);

            // The levels are squared magnitudes, so the square root turns the power ratio back
            // into an amplitude ratio before scaling to percent.
            return Math.Sqrt((h2Level + h3Level + h4Level) / baseLevel) * 100.0;
        }

        //FindThdPct method for FreestyleSingleTone using the FrequencyCurve
        private static int FreqCompare(FrequencyPoint p1, FrequencyPoint p2) {
            return p1.Freq.CompareTo(p2.Freq);
        }

        //method used to get the sum of the square of a dB value and one index up and one down
        //used when no FFT data available, just dB values from averaging the values
        private static double SumSq(FrequencyPoint[] curve, int n){
            // A point at either end of the curve, or the -1 left when nothing was matched, gives 0
            // because it lacks a neighbour on one side.
            if (n <= 0 || n >= curve.Length - 1){
                return 0.0;
            }
            double sum = 0;
            for (int i = n-1; i <= n+1; i++){
                sum += DspLib.dBToAbsSq(curve[i].Output);
            }
            return sum;
        }
        public static double FindSingleToneThdPct(FreeStyleMeasurement meas){
            if(meas.Setup.HiTestType != BriteMex.Plugin.Hit.Common.HiTestTypes.FreeStyleSingleTone) {
                throw new ArgumentException("FindThdPct: Can only calculate for FreeStyleSingleTone");
            }

            // An empty curve is rejected here because the overload below would then leave every
            // index at -1.
            if(meas.FrequencyCurve.Count() < 1) {
                throw new ArgumentException("FindThdPct: can not calculate without a response");
            }
            return FindThdPct(meas.FrequencyCurve, meas.Setup.SingleTone.Frequency);
        }

        public static double FindThdPct(List<FrequencyPoint> frequencyCurve, double frequency){
            int baseH1 = -1;
            int indexH2 = -1;
            int indexH3 = -1;
            int indexH4 = -1;
            double baseH1Func = double.MaxValue;
            double H2Func = double.MaxValue;
            double H3Func = double.MaxValue;
            double H4Func = double.MaxValue;

            // Sorting happens in place, so the caller's list is reordered; it puts frequency
            // neighbours next to each other for the three-point sums.
            frequencyCurve.Sort(FreqCompare);
            FrequencyPoint[] curve = frequencyCurve.ToArray();
            for(int i = 0; i < curve.Length; ++i) {
                FrequencyPoint fp = curve[i];

                double H1compare = Math.Abs(fp.Freq - frequency);
                double H2compare = Math.Abs(fp.Freq - (frequency * 2));
                double H3compare = Math.Abs(fp.Freq - (frequency * 3));
                double H4compare = Math.Abs(fp.Freq - (frequency * 4));

                //Save for the closest index
                if(H1compare < baseH1Func) {
                    baseH1 = i;
                    baseH1Func = H1compare;
                }
                if(H2compare < H2Func) {
                    indexH2 = i;
                    H2Func = H2compare;
                }
                if(H3compare < H3Func) {
                    indexH3 = i;
                    H3Func = H3compare;
                }
                if(H4compare < H4Func) {
                    indexH4 = i;
                    H4Func = H4compare;
                }
            }

            double baseLevel = SumSq(curve, baseH1);
            double h2Level = SumSq(curve, indexH2);
            double h3Level = SumSq(curve, indexH3);
            double h4Level = SumSq(curve, indexH4);
            return Math.Sqrt((h2Level + h3Level + h4Level) / baseLevel) * 100.0;
        }
    }
}

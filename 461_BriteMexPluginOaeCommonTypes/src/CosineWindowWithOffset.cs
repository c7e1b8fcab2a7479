/*
 * Builds a time window that is zero before startOffset and from Length on. It rises and falls with
 * half-cosine ramps of riseFallSamples samples, is flat in between, and is scaled to unit RMS over
 * the active span; the constructor computes that scale once.
 */
using System;

using static BriteMex.SoundCardIO.DspLib;

namespace BriteMex.Plugin.Oae.Common.Types
{
    public class CosineWindowWithOffset : ITimeWindow
    {
        private int startOffset;
        private int riseFallSamples;
        private double factor;
        public CosineWindowWithOffset(int startOffset, int length, int riseFallSamples)
        {
            Length = length;
            this.startOffset = startOffset;
            this.riseFallSamples = riseFallSamples;
            // This equals π / riseFallSamples, so each ramp covers half a cosine period; with 4
            // samples the rise gives 0, 0.146, 0.5, 0.854 and the fall mirrors it.
            factor = Math.PI * 2 / (2 * riseFallSamples);
            CorrectForRms = true;
            double sum = 0;
            // correction still holds its initializer value 1 here, so this sums the unscaled
            // squares; e.g. startOffset 0, Length 8 and ramps of 2 give 5.5, and correction =
            // sqrt(8 / 5.5) ≈ 1.206.
            for (int ix = startOffset; ix < Length; ix++)
            {
                sum += Amplitude(ix) * Amplitude(ix);
            }
            correction = Math.Sqrt((Length - startOffset) / sum);
        }

        private double correction = 1;

        #region ITimeWindow Members

        public int Length { get; set; }

        public double Amplitude(int n)
        {
            if (n < startOffset) return 0;
            if (n >= Length) return 0;
            if (n < startOffset + riseFallSamples)
            {
                int nn = n - startOffset;
                return (0.5 - 0.5 * Math.Cos(factor * nn)) * correction;
            }
            if (n >= Length - riseFallSamples)
            {
                int nn = n - (Length - riseFallSamples);
                return (0.5 - 0.5 * Math.Cos(factor * (nn + riseFallSamples))) * correction;
            }
            return 1.0 * correction;
        }

        public TimeWindowType Type
        {
            get { return default(TimeWindowType); }
        }

        public int Overlap
        {
            get { return 0; }
        }

        public double Rms
        {
            get { return 1.0; }
        }

        public bool CorrectForRms { get; set; }
        #endregion
    }
}

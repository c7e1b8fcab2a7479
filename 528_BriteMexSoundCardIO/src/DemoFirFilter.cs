/*
 * Implements the FIR filter interface by storing each setting in a field and returning it from the
 * matching getter, with 0 returned as the status of every call; no filtering is done on samples
 * here.
 */
using System;

namespace BriteMex.SoundCardIO
{
    public class DemoFirFilter : IGNOFirFilter
    {
        private Int32 samplerate = 44100;

        public Int32 SetSamplerate(Int32 samplerate)
        {
            this.samplerate = samplerate;
            return 0;
        }

        public Int32 GetSamplerate(out Int32 samplerate)
        {
            samplerate = this.samplerate;
            return 0;
        }

        private Int32 nTaps = 1024;
        public Int32 SetNumberOfTaps(Int32 nTaps)
        {
            this.nTaps = nTaps;
            return 0;
        }

        public Int32 GetNumberOfTaps(out Int32 nTaps)
        {
            nTaps = this.nTaps;
            return 0;
        }

        /// <summary>
        /// Default coefficient sets of 1024 zeros, the same length as the default tap count;
        /// GetCoefficients copies these into caller arrays.
        /// </summary>
        double[] firHigh1 = new double[1024];
        double[] firHigh2 = new double[1024];
        double[] firLow1 = new double[1024];
        double[] firLow2 = new double[1024];

        public Int32 GetCoefficients(Double[] firLow1, Double[] firLow2, Double[] firHigh1, Double[] firHigh2)
        {
            // The copy length comes from the stored firHigh1, so each caller array must hold at
            // least that many elements, and the other stored sets must be at least as long.
            for (Int32 i = 0; i < this.firHigh1.Length; i++)
            {
                firLow1[i] = this.firLow1[i];
                firLow2[i] = this.firLow2[i];
                firHigh1[i] = this.firHigh1[i];
                firHigh2[i] = this.firHigh2[i];
            }
            return 0;
        }

        public Int32 SetCoefficients(
            Double[] firLow1,
            Double[] firLow2,
            Double[] firHigh1,
            Double[] firHigh2,
            Boolean symmetric
        )
        {
            // Clones keep later changes to the caller's arrays from altering the stored
            // coefficients.
            this.firLow1 = firLow1.Clone() as double[];
            this.firLow2 = firLow2.Clone() as double[];
            this.firHigh1 = firHigh1.Clone() as double[];
            this.firHigh2 = firHigh2.Clone() as double[];
            return 0;
        }

        public Int32 SetCoefficientsBoth(
            Double[] firLow,
            Double[] firHigh,
            Boolean symmetric
        )
        {
            // The same array fills both the first and second set of each band; SetCoefficients
            // clones it twice, so the two stored copies are independent.
            return this.SetCoefficients(firLow, firLow, firHigh, firHigh, symmetric);
        }

        public Int32 SetMonoOutput(Boolean mono)
        {
            return 0;
        }

        /// <summary>
        /// Per-channel gains, defaulting to 1.0, stored and returned by the volume calls.
        /// </summary>
        double vol1 = 1.0;
        double vol2 = 1.0;

        public Int32 SetVolumes(double vol1_, double vol2_)
        {
            this.vol1 = vol1_;
            this.vol2 = vol2_;
            return 0;
        }

        public Int32 GetVolumes(out double vol1_, out double vol2_)
        {
            vol1_ = this.vol1;
            vol2_ = this.vol2;
            return 0;
        }

        public Int32 RequestBufferSize(Int32 nSamples)
        {
            return 0;
        }

        public Int32 GetBufferSize(out Int32 nSamples)
        {
            // Reports 2048 whatever RequestBufferSize was given.
            nSamples = 2048;
            return 0;
        }

        double kneePoint = 0.99;

        public Int32 SetSoftClipKneePoint(double kneePoint)
        {
            this.kneePoint = kneePoint;
            return 0;
        }

        public Int32 GetSoftClipKneePoint(out double kneePoint)
        {
            kneePoint = this.kneePoint;
            return 0;
        }
    }
}

/*
 * Halves or doubles a signal's sample rate through the FFT. Upsampling inserts zeros between
 * samples and low-passes; downsampling low-passes and keeps every second sample. All four methods
 * cut at size/4 entries, which is the old Nyquist of a doubled buffer and the new Nyquist of a
 * halved one, using the shared 0.975 edge fraction and 0.025 transition fraction.
 */
using NorsaVel.NumLib;
using System.Numerics;
using NorsaVel.NumLib.FFT;
using System;
namespace NorsaVel.SignalProcessing
{
    public static class Resample
    {
        const double _lowpassFraction = 0.975;
        const double _lowpassFractionLength = 1.0 - _lowpassFraction;

        public static double[] UpSampleZeroPadded2(double[] a, double samplerate1)
        {
            // The buffer is padded beyond 2·a.Length, with a size that also depends on
            // samplerate1, and only the first 2·a.Length outputs are kept. This lets the filter's
            // spread fall into the padding instead of wrapping onto the start.
            int size = Functions.Pow2(Functions.Log2IntCeil(Math.Max((int)(samplerate1 * 2.0), a.Length * 2)) + 1);
            double[] xs = new double[size];
            for (int i = 0; i < a.Length; i++)
                xs[2 * i] = a[i] * 2;
            Complex[] Xs = Transform.FFT(xs, true);
            Transform.LowPassFrequencies(Xs, size * 0.25 * _lowpassFraction,
                size * 0.25 * _lowpassFractionLength);

            xs = Transform.FFTI(Xs, false, size);
            double[] xs2 = new double[a.Length * 2];
            for (int i = 0; i < xs2.Length; i++)
                xs2[i] = xs[i];
            return xs2;
        }
        public static double[] UpSample2(double[] a)
        {
            // Uses no padding. For example, 1000 inputs give size 2000, a cutoff of 487.5 entries
            // and a 12.5-entry transition.
            int size = (a.Length * 2);
            double[] xs = new double[size];
            for (int i = 0; i < a.Length; i++)
                xs[2 * i] = a[i] * 2;
            Complex[] Xs = Transform.FFT(xs, true);
            Transform.LowPassFrequencies(Xs, size * 0.25 * _lowpassFraction,
                size * 0.25 * _lowpassFractionLength);

            xs = Transform.FFTI(Xs, false, size);
            double[] xs2 = new double[a.Length * 2];
            for (int i = 0; i < xs2.Length; i++)
                xs2[i] = xs[i];
            return xs2;
        }
        public static double[] DownSampleZeroPadded2(double[] a, double samplerate1)
        {
            int size = Functions.Pow2(Functions.Log2IntCeil(Math.Max((int)(samplerate1), a.Length)) + 1);
            double[] xs = new double[size];
            for (int i = 0; i < a.Length; i++)
                xs[i] = a[i];
            Complex[] Xs = Transform.FFT(xs, true);
            Transform.LowPassFrequencies(Xs, size * 0.25 * _lowpassFraction,
                size * 0.25 * _lowpassFractionLength);

            xs = Transform.FFTI(Xs, false, size);
            double[] xs2 = new double[a.Length / 2];
            for (int i = 0; i < xs2.Length; i++)
                xs2[i] = xs[i * 2];

            return xs2;
        }
        public static double[] DownSample2(this double[] a)
        {
            int size = a.Length;
            Complex[] Xs = Transform.FFT(a, true);
            Transform.LowPassFrequencies(Xs, size * 0.25 * _lowpassFraction,
                size * 0.25 * _lowpassFractionLength);

            a = Transform.FFTI(Xs, false, size);
            // An odd length drops the last sample. Reassigning a above only changes the local
            // reference, not the caller's variable.
            double[] b = new double[a.Length / 2];
            for (int i = 0; i < b.Length; i++)
                b[i] = a[i * 2];


            return b;
        }
    }
}

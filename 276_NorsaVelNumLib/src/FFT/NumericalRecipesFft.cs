using System;
using System.Numerics;

namespace NorsaVel.NumLib.FFT
{
    /// <summary>
    /// Radix-2 transforms for power-of-two lengths (in-place butterflies after a bit-reversal
    /// reordering, as in Numerical Recipes' four1). A real signal of length L gives the L/2+1 bins
    /// 0..L/2; the inverse takes those bins back to L real samples.
    /// Scaling: FFT and FFTI with normalize divide by L, so FFT(x, true) followed by FFTI(X, false),
    /// or FFT(x, false) followed by FFTI(X, true), returns x. The magnitude transforms with
    /// normalize divide by sqrt(L).
    /// </summary>
    internal static class NumericalRecipesFft
    {
        public static Complex[] FFT<T>(T[] data, bool normalize, IBasicTimeWindow timeWindow, int dataIndex, int length)
        {
            var x = LoadReal(data, timeWindow, dataIndex, length);
            Transform(x, false);
            return HalfSpectrum(x, normalize ? 1.0 / length : 1.0);
        }

        public static double[] FFTI(Complex[] f, bool normalize)
        {
            int length = LengthOf(f.Length);
            var x = FullSpectrum(f, length);
            Transform(x, true);
            return RealPart(x, normalize ? 1.0 / length : 1.0, false);
        }

        public static double[] FFTMagnitude<T>(T[] data, bool normalize, IBasicTimeWindow timeWindow, int dataIndex, int length)
        {
            var x = LoadReal(data, timeWindow, dataIndex, length);
            Transform(x, false);
            return Magnitudes(x, normalize ? 1.0 / Math.Sqrt(length) : 1.0);
        }

        public static double[] FFTMagnitudeI(double[] f, bool normalize, bool timeZeroInMiddle)
        {
            int length = LengthOf(f.Length);
            var x = FullSpectrum(Array.ConvertAll(f, v => new Complex(v, 0)), length);
            Transform(x, true);
            return RealPart(x, normalize ? 1.0 / Math.Sqrt(length) : 1.0, timeZeroInMiddle);
        }

        /// <summary>
        /// The power-of-two signal length whose half spectrum has this many bins: 513 or 512 bins
        /// give 1024.
        /// </summary>
        private static int LengthOf(int bins)
        {
            return 2 * Functions.Pow2(Functions.Log2IntCeil(bins - 1));
        }

        private static void Transform(Complex[] x, bool inverse)
        {
            int n = x.Length;
            // Bit-reversal reordering.
            for (int i = 1, j = 0; i < n; i++)
            {
                int bit = n >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                {
                    j ^= bit;
                }
                j ^= bit;
                if (i < j)
                {
                    var t = x[i];
                    x[i] = x[j];
                    x[j] = t;
                }
            }
            double sign = inverse ? 1.0 : -1.0;
            for (int len = 2; len <= n; len <<= 1)
            {
                double angle = sign * Constants.TWOPI / len;
                var wlen = new Complex(Math.Cos(angle), Math.Sin(angle));
                for (int i = 0; i < n; i += len)
                {
                    Complex w = Complex.One;
                    for (int k = 0; k < len / 2; k++)
                    {
                        var u = x[i + k];
                        var v = x[i + k + len / 2] * w;
                        x[i + k] = u + v;
                        x[i + k + len / 2] = u - v;
                        w *= wlen;
                    }
                }
            }
        }

        // The steps below are shared with PrimeFactorFft, which only differs in the transform.

        internal static Complex[] LoadReal<T>(T[] data, IBasicTimeWindow timeWindow, int dataIndex, int length)
        {
            var x = new Complex[length];
            for (int i = 0; i < length; i++)
            {
                double v = Convert.ToDouble(data[i + dataIndex]);
                x[i] = timeWindow == null ? v : v * timeWindow.Amplitude(i);
            }
            return x;
        }

        internal static Complex[] HalfSpectrum(Complex[] x, double scale)
        {
            var f = new Complex[x.Length / 2 + 1];
            for (int k = 0; k < f.Length; k++)
            {
                f[k] = x[k] * scale;
            }
            return f;
        }

        internal static double[] Magnitudes(Complex[] x, double scale)
        {
            var m = new double[x.Length / 2 + 1];
            for (int k = 0; k < m.Length; k++)
            {
                m[k] = x[k].Magnitude * scale;
            }
            return m;
        }

        /// <summary>
        /// Rebuilds the full spectrum of a real signal of the given length from its bins 0..L/2
        /// (bins beyond those given count as 0); the upper half is the conjugate mirror.
        /// </summary>
        internal static Complex[] FullSpectrum(Complex[] f, int length)
        {
            var x = new Complex[length];
            for (int k = 0; k <= length / 2 && k < f.Length; k++)
            {
                x[k] = f[k];
                if (k > 0 && length - k != k)
                {
                    x[length - k] = Complex.Conjugate(f[k]);
                }
            }
            x[0] = x[0].Real;
            if (length % 2 == 0)
            {
                x[length / 2] = x[length / 2].Real;
            }
            return x;
        }

        internal static double[] RealPart(Complex[] x, double scale, bool timeZeroInMiddle)
        {
            int length = x.Length;
            int shift = timeZeroInMiddle ? length / 2 : 0;
            var r = new double[length];
            for (int n = 0; n < length; n++)
            {
                r[(n + shift) % length] = x[n].Real * scale;
            }
            return r;
        }
    }
}

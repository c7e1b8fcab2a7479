using System.Collections.Concurrent;
using System.Numerics;

namespace NorsaVel.NumLib.FFT
{
    /// <summary>
    /// Transforms of any length: a mixed-radix Cooley-Tukey that splits the length into its prime
    /// factors (smallest first) and does a plain DFT of each factor. Lengths made of small primes
    /// run fastest; a large prime factor p costs about L·p operations. An instance keeps the
    /// twiddle factors of the last length it transformed, so the instances are pooled: take one
    /// with Allocate and hand it back with Free. Scaling as in NumericalRecipesFft.
    /// </summary>
    internal class PrimeFactorFft
    {
        private static readonly ConcurrentBag<PrimeFactorFft> _pool = new ConcurrentBag<PrimeFactorFft>();

        private int _length;
        private Complex[] _twiddles;

        public static PrimeFactorFft Allocate()
        {
            PrimeFactorFft fft;
            return _pool.TryTake(out fft) ? fft : new PrimeFactorFft();
        }

        public static void Free(PrimeFactorFft fft)
        {
            _pool.Add(fft);
        }

        public Complex[] FFT<T>(T[] data, bool normalize, IBasicTimeWindow timeWindow, int dataIndex, int length)
        {
            var x = Transform(NumericalRecipesFft.LoadReal(data, timeWindow, dataIndex, length), false);
            return NumericalRecipesFft.HalfSpectrum(x, normalize ? 1.0 / length : 1.0);
        }

        public double[] FFTI(Complex[] f, int length, bool normalize)
        {
            var x = Transform(NumericalRecipesFft.FullSpectrum(f, length), true);
            return NumericalRecipesFft.RealPart(x, normalize ? 1.0 / length : 1.0, false);
        }

        public double[] FFTMagnitude<T>(T[] data, bool normalize, IBasicTimeWindow timeWindow, int dataIndex, int length)
        {
            var x = Transform(NumericalRecipesFft.LoadReal(data, timeWindow, dataIndex, length), false);
            return NumericalRecipesFft.Magnitudes(x, normalize ? 1.0 / System.Math.Sqrt(length) : 1.0);
        }

        public double[] FFTMagnitudeI(double[] f, int length, bool normalize, bool timeZeroInMiddle)
        {
            var spectrum = System.Array.ConvertAll(f, v => new Complex(v, 0));
            var x = Transform(NumericalRecipesFft.FullSpectrum(spectrum, length), true);
            return NumericalRecipesFft.RealPart(x, normalize ? 1.0 / System.Math.Sqrt(length) : 1.0, timeZeroInMiddle);
        }

        private Complex[] Transform(Complex[] input, bool inverse)
        {
            int n = input.Length;
            if (n != _length)
            {
                _twiddles = new Complex[n];
                for (int k = 0; k < n; k++)
                {
                    _twiddles[k] = Complex.FromPolarCoordinates(1.0, -Constants.TWOPI * k / n);
                }
                _length = n;
            }
            if (inverse)
            {
                // The inverse is the conjugate of the forward transform of the conjugate.
                for (int i = 0; i < n; i++)
                {
                    input[i] = Complex.Conjugate(input[i]);
                }
            }
            var output = new Complex[n];
            Transform(input, 0, 1, output, 0, n, 1);
            if (inverse)
            {
                for (int i = 0; i < n; i++)
                {
                    output[i] = Complex.Conjugate(output[i]);
                }
            }
            return output;
        }

        /// <summary>
        /// DFT of the n samples input[inOffset + j·stride] into output[outOffset..+n). The twiddle
        /// W_n^j of this level is _twiddles[j·twiddleStride].
        /// </summary>
        private void Transform(Complex[] input, int inOffset, int stride, Complex[] output, int outOffset, int n, int twiddleStride)
        {
            if (n == 1)
            {
                output[outOffset] = input[inOffset];
                return;
            }
            int p = SmallestPrimeFactor(n);
            int m = n / p;
            for (int r = 0; r < p; r++)
            {
                Transform(input, inOffset + r * stride, stride * p, output, outOffset + r * m, m, twiddleStride * p);
            }
            var y = new Complex[p];
            for (int k = 0; k < m; k++)
            {
                for (int r = 0; r < p; r++)
                {
                    y[r] = output[outOffset + r * m + k] * _twiddles[(r * k * twiddleStride) % _length];
                }
                for (int q = 0; q < p; q++)
                {
                    Complex sum = Complex.Zero;
                    for (int r = 0; r < p; r++)
                    {
                        // W_p^(r·q) = W_N^(r·q·N/p), with N/p = m·twiddleStride.
                        sum += y[r] * _twiddles[((long)r * q % p) * m * twiddleStride];
                    }
                    output[outOffset + k + q * m] = sum;
                }
            }
        }

        private static int SmallestPrimeFactor(int n)
        {
            for (int i = 0; ; i++)
            {
                int prime = PrimeUtil.Primes[i];
                if ((long)prime * prime > n)
                {
                    return n;
                }
                if (n % prime == 0)
                {
                    return prime;
                }
            }
        }
    }
}

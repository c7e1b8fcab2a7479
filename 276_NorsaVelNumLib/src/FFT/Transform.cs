using System;
using System.Numerics;

namespace NorsaVel.NumLib.FFT
{
    /// <summary>
    /// Fourier Transforms
    /// </summary>
    public static class Transform
    {
        /// <summary>
        ///  Calculates FFT of a array of double.
        /// </summary>
        /// <param name="data">Values</param>
        /// <param name="normalize">Defines wether or not to normalize the data</param>
        /// <param name="circularOffset">Defines an offset for circular FFT'ing.</param>
        /// <param name="timeWindow">Optional Time window</param>
        public static Complex[] FFT<T>(this T[] data, bool normalize = false, int circularOffset = 0, IBasicTimeWindow timeWindow = null, int? dataIndex = null, int? length = null)
        {
            // The window is indexed from 0 to L−1 relative to dataIndex, not by absolute array
            // position.
            int L = length ?? data.Length;
            int di = dataIndex ?? 0;
            if (circularOffset != 0)
            {
                if (timeWindow != null)
                {
                    // Apply the timewindow first
                    var v = new double[L];
                    for (int i = 0; i < L; i++)
                    {
                        // The window is indexed by the source position j, not by the output
                        // position i, so it stays attached to the samples before rotation. For
                        // example, L=4 with offset 1 reads samples 1, 2, 3, 0.
                        var j = (i + circularOffset) % L;
                        v[i] = Convert.ToDouble(data[j + di]) * timeWindow.Amplitude(j);
                    }
                    // The window is already baked into v, so the recursive call passes no window
                    // and no offset.
                    return FFT(v, normalize, 0);
                }
                else
                {
                    var v = new T[L];
                    for (int i = 0; i < L; i++)
                    {
                        v[i] = data[(i + circularOffset) % L + di];
                    }
                    data = v;
                    di = 0;
                }
            }
            // Powers of two take the radix-2 path; every other length uses the pooled prime-factor
            // transform.
            if (Functions.IsPowerOfTwo(L))
            {
                return NumericalRecipesFft.FFT(data, normalize, timeWindow, di, L);
            }
            else
            {
                // Each instance taken from the pool is returned after use. An exception inside FFT
                // skips the Free call.
                var fft = PrimeFactorFft.Allocate();
                var r = fft.FFT(data, normalize, timeWindow, di, L);
                PrimeFactorFft.Free(fft);
                return r;
            }
        }
        

        /// <summary>
        /// The FFT as the OAE stream processors call it: the data weighted by timeWindow and, with
        /// applyRaisedCosineTimeWindow, also by a raised-cosine (Hann) window over its length.
        /// </summary>
        public static Complex[] FFT<T>(this T[] data, IBasicTimeWindow timeWindow = null, bool applyRaisedCosineTimeWindow = false)
        {
            return FFT(Weighted(data, timeWindow, applyRaisedCosineTimeWindow, 0, data.Length), false);
        }

        /// <summary>
        /// The magnitude spectrum of L samples from firstIndex, weighted as FFT above.
        /// </summary>
        public static double[] FFTMagnitude<T>(this T[] data, IBasicTimeWindow timeWindow = null, bool applyRaisedCosineTimeWindow = false, int firstIndex = 0, int? L = null)
        {
            return FFTMagnitude(Weighted(data, timeWindow, applyRaisedCosineTimeWindow, firstIndex, L ?? data.Length - firstIndex), false);
        }

        private static double[] Weighted<T>(T[] data, IBasicTimeWindow timeWindow, bool raisedCosine, int first, int length)
        {
            var hann = raisedCosine ? new HannTimeWindow(length) : null;
            var v = new double[length];
            for (int i = 0; i < length; i++)
            {
                v[i] = Convert.ToDouble(data[first + i]) * (timeWindow == null ? 1 : timeWindow.Amplitude(i)) * (hann == null ? 1 : hann.Amplitude(i));
            }
            return v;
        }

        /// <summary>
        /// The inverse FFT into resultLength samples.
        /// </summary>
        public static double[] FFTI(this Complex[] f, int resultLength)
        {
            return FFTI(f, false, resultLength);
        }

        /// <summary>
        ///  Performs the inverse FFT inverse transform
        /// </summary>
        public static double[] FFTI(Complex[] f, bool normalize = false, int? l = null)
        {
            // The default assumes f holds about L/2+1 bins. For example, 513 bins give (513−1)·2 =
            // 1024.
            var L = l ?? (f.Length - 1) * 2;
            // An implied length one above a power of two is also sent to the radix-2 path. An
            // explicit l never takes that route.
            if (Functions.IsPowerOfTwo(L) || (Functions.IsPowerOfTwo(L - 1) && !l.HasValue))
            {
                return NumericalRecipesFft.FFTI(f, normalize);
            }
            else
            {
                var fft = PrimeFactorFft.Allocate();
                var r =  fft.FFTI(f, L, normalize);
                PrimeFactorFft.Free(fft);
                return r;
            }
        }

        /// <summary>
        /// Performs a FFT transform of an input array and returns the magnitude of the frequencies determined.
        /// The algorithm uses different methods depending on the length requested:
        ///   For power of 2: Numerical recipes FFT
        ///   For any length applies Prime factorization FFT, which runs fastest for a prime-factor-plan.
        /// </summary>
        /// <param name="data">Input data array to determine magnitude spectrum of</param>
        /// <param name="normalize">Normalize by scaling 1/sqrt(L) </param>
        /// <param name="length">Use a subsample of the array.</param>
        /// <returns></returns>
        public static double[] FFTMagnitude<T>(T[] data, bool normalize = false, IBasicTimeWindow tw = null, int? dataIndex = null, int? length=null)
        {
            int L = length ?? data.Length;
            int di = dataIndex ?? 0;
            if (Functions.IsPowerOfTwo(L))
            {
                return NumericalRecipesFft.FFTMagnitude(data, normalize, tw, di, L);
            }
            else
            {
                var fft = PrimeFactorFft.Allocate();
                var r = fft.FFTMagnitude(data, normalize, tw, di, L);
                PrimeFactorFft.Free(fft);
                return r;
            }
        }

        /// <summary>
        /// Performs an inverse FFT transform of an input array of complex phase and magnitude information to magnitude information.
        /// </summary>
        
        /// <param name="f">The input-array of phase and magnitudes</param>
        /// <param name="normalize">Perform normalization</param>
        /// <param name="timeZeroInMiddle">Force bin zero as well as (end of array)/2 to be placed in the middle</param>
        /// <param name="l">length</param>
        /// <returns></returns>
        public static double[] FFTMagnitudeI(double[] f, bool normalize, bool timeZeroInMiddle, int? l = null)
        {
            var L = l ?? (f.Length - 1) * 2;
            if (Functions.IsPowerOfTwo(L) || (Functions.IsPowerOfTwo(L - 1) && !l.HasValue))
            {
                return NumericalRecipesFft.FFTMagnitudeI(f, normalize, timeZeroInMiddle);
            }
            else
            {
                var fft = PrimeFactorFft.Allocate();
                var r = fft.FFTMagnitudeI(f, L, normalize, timeZeroInMiddle);
                PrimeFactorFft.Free(fft);
                return r;
            }
        }
            
        /// <summary>
        /// Raised-cosine roll-off. Bins up to start pass unchanged, bins from start+length on are
        /// zeroed, and the gain falls from 1 to 0 in between. A zero length gives an infinite
        /// delta.
        /// </summary>
        public static void LowPassFrequencies(this Complex[] freq, double start, double length)
        {
            var nd = start + length;
            double delta = Math.PI / length;
            for (int i = 0; i < freq.Length; i++)
            {
                if (i >= nd)
                {
                    freq[i] = 0;
                }
                else if (i>start)
                {
                    // At the midpoint, i = start + length/2, the gain is 0.5.
                    freq[i] *= 0.5 + 0.5 * Math.Cos((i - start) * delta);
                }
            }
        }

        /// <summary>
        /// Mirror of LowPassFrequencies: bins at or below start−length are zeroed, and the gain
        /// rises to 1 at start.
        /// </summary>
        public static void HighPassFrequencies(this Complex[] freq, double start, double length)
        {
            var nd = start - length;
            double delta = Math.PI / length;
            for (int i = 0; i < freq.Length; i++)
            {
                if (i <= nd)
                {
                    freq[i] = 0;
                }
                else if (i < start)
                {
                    freq[i] *= 0.5 + 0.5 * Math.Cos((start - i) * delta);
                }
            }
        }
    }
}

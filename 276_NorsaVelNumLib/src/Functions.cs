namespace NorsaVel.NumLib
{
    using System;
    using System.Numerics;

    /// <summary>
    /// Functions and procedures.
    /// </summary>
    public static class Functions
    {
        //
        //Some static variables for conversions
        //
        /// <summary>1/(log(2)).</summary>
        private static readonly double log2inv = 1.0 / Math.Log(2.0);

        //
        //Conversion for loudness
        //

        /// <summary>
        /// Convert dB value to linear amplitude.
        /// </summary>
        /// <param name="dB">dB value.</param>
        /// <returns> The amplitude factor wrt 0 dB.</returns>
        public static double dBToAmp(this double dB)
        {
            // The exponent is divided by 20 because dB here describes an amplitude (field)
            // quantity; 20 dB gives a factor of 10, 6 dB about 2.
            return Math.Pow(10.0, (dB / 20.0));
        }

        /// <summary>
        /// Convert dB(SPL) to Pa
        /// </summary>
        /// <param name="dBSPL">dB(SPL)</param>
        /// <returns>Pa</returns>
        public static double dBSPLToPa(this double dBSPL)
        {
            // 0.00002 Pa (20 µPa) is the 0 dB(SPL) reference; 94 dB(SPL) gives 10^4.7 * 2e-5,
            // about 1.0 Pa.
            return Math.Pow(10.0, (dBSPL / 20.0)) * 0.00002;
        }

        /// <summary>
        /// The magnitude (Pa) of the spectrum bin nearest the frequency; 0 beyond the spectrum.
        /// </summary>
        public static double GetLevel_Pa(this double[] fft_Pa, double frequencyResolution, double frequency)
        {
            return fft_Pa.SafeValue((int)Math.Round(frequency / frequencyResolution));
        }

        /// <summary>
        /// Inverse of dBSPLToPa; 1 Pa gives 20 * log10(50000), about 94 dB(SPL). Negative or
        /// infinite pressure returns safeValue, and NaN is passed through.
        /// </summary>
        public static double PaTo_dBSPL(this double p, double safeValue = -1e100)
        {
            return (20.0 * Log10Safe(p / 0.00002, safeValue));
        }

        /// <summary>
        /// Takes pressure squared, so it divides by the squared reference and scales by 10; for the
        /// same pressure this matches PaTo_dBSPL.
        /// </summary>
        public static double PaSqTo_dBSPL(this double psq, double safeValue = -1e100)
        {
            return (10.0 * Log10Safe(psq / (0.00002 * 0.00002), safeValue));
        }

        /// <summary>
        /// Treats a sensitivity in Pa per volt as the pressure at 1 V and expresses it in dB(SPL).
        /// </summary>
        public static double Pa_per_V_To_dB_SPL_1V(this double sensitivity_Pa_per_V)
        {
            return PaTo_dBSPL(sensitivity_Pa_per_V, safeValue: -1e100);
        }

        /// <summary>
        /// Convert dB value to squared linear amplitude.
        /// </summary>
        /// <param name="dB">dB value.</param>
        /// <returns> The squared amplitude factor wrt 0 dB.</returns>
        public static double dBToAmpSq(this double dB)
        {
            // Power quantity, so it divides by 10; 10 dB gives 10 and 3 dB about 2.
            return Math.Pow(10.0, (dB / 10.0));
        }

        /// <summary>
        /// Convert linear amplitude to dB value.
        /// </summary>
        /// <param name="amp">Amplitude value.</param>
        /// <param name="safeValue">The value to return when amp invalid.</param>
        /// <returns>The dB value.</returns>
        public static double AmpTo_dB(this double amp, double safeValue = -1e100)
        {
            // Zero amplitude yields Math.Log10(0) = -Infinity times 20, not safeValue, because
            // zero passes the range check in Log10Safe.
            return (20.0 * Log10Safe(amp, safeValue));
        }

        /// <summary>
        /// Convert linear squared amplitude to dB value.
        /// </summary>
        /// <param name="amp">Squared amplitude value.</param>
        /// <param name="safeValue">The value to return when amp invalid.</param>
        /// <returns>The dB value.</returns>
        public static double AmpSqTo_dB(this double amp, double safeValue = -1e100)
        {
            // 10 * log10 because the input is already squared; AmpSqTo_dB(a*a) equals AmpTo_dB(a)
            // for a > 0.
            return (10.0 * Log10Safe(amp, safeValue));
        }

        /// <summary>
        /// Compute Log10 safely, returning <paramref name="safeValue"/> for
        /// negative or infinite values.
        /// </summary>
        /// <param name="value">The value to compute Log10.</param>
        /// <param name="safeValue">Safe value returned for negative or infinite input.</param>
        /// <returns>Log10(<paramref name="value"/>).</returns>
        public static double Log10Safe(double value, double safeValue = -1e100)
        {
            // NaN is returned as is rather than replaced by safeValue, so NaN inputs stay
            // detectable by callers.
            if (!double.IsNaN(value))
            {
                // Zero is accepted and gives -Infinity; only negative values and +Infinity fall
                // back to safeValue.
                if (value >= 0.0 && !double.IsInfinity(value))
                {
                    return Math.Log10(value);
                }
                return safeValue;
            }
            return value;
        }



        /// <summary>
        /// Return the square.
        /// </summary>
        /// <param name="d">A value to compute the square.</param>
        /// <returns>d * d</returns>
        public static double Square(this double d)
        {
            return d * d;
        }

        /// <summary>
        /// Check whether d is near zero.
        /// </summary>
        /// <param name="d">Value to check.</param>
        /// <param name="epsilon">Error margin.</param>
        /// <returns>True when Abs(d) less than epsilon.</returns>
        public static bool IsApproxZero(this double d, double epsilon = 1e-10)
        {
            return Math.Abs(d) < epsilon;
        }

        /// <summary>
        /// Convert radiant to degree.
        /// </summary>
        /// <param name="angle">Angle in rad.</param>
        /// <returns> Angle converted to degree.</returns>
        public static double RadToDeg(this double angle)
        {
            return (angle * Constants.RadToDeg);
        }

        /// <summary>
        /// Convert degree to radiant.
        /// </summary>
        /// <param name="angle">Angle in deg.</param>
        /// <returns> Angle converted to radiant.</returns>
        public static double DegToRad(this double angle)
        {
            return (angle * Constants.DegToRad);
        }

        /// <summary>
        /// Compute raised cosine window value on decreasing part.
        /// </summary>
        /// <param name="x">Value on window axis, should be from 0.0 to 1.0.</param>
        /// <returns>The decreasing raised window value.</returns>
        public static double RaisedCosDec(double x)
        {
            if (x <= 0.0)
            {
                return 1.0;
            }

            if (x >= 1.0)
            {
                return 0.0;
            }

            // Half a cosine period maps 0..1 to 1..0; x = 0.5 gives 0.5.
            return 0.5 + 0.5 * Math.Cos(x * Constants.PI);
        }

        /// <summary>
        /// Compute raised cosine window value on increasing part.
        /// </summary>
        /// <param name="x">Value on window axis, should be from 0.0 to 1.0.</param>
        /// <returns>The increasing raised window value.</returns>
        public static double RaisedCosInc(double x)
        {
            // Mirror image of the decreasing half; x = 0.25 gives RaisedCosDec(0.75), about 0.146.
            return RaisedCosDec(1.0 - x);
        }

        //
        // Complex numbers
        //
        /// <summary>
        /// Computes the magnitude squared of a complex number: Re^2 + Im^2.
        /// </summary>
        /// <param name="z">Complex number.</param>
        /// <returns> The Magnitude squared.</returns>
        public static double MagnitudeSq(this Complex z)
        {
            // Avoids the square root of Complex.Magnitude when only relative size or dB is needed.
            return (z.Real * z.Real + z.Imaginary * z.Imaginary);
        }

        /// <summary>
        /// Compute the magnitude of a complex number in dB.
        /// </summary>
        /// <param name="z">Complex number.</param>
        /// <returns>The magnitude in dB.</returns>
        public static double Magnitude_dB(this Complex z)
        {
            // Uses the squared magnitude with the 10·log10 form, which gives the same dB as
            // 20·log10 of the magnitude.
            return AmpSqTo_dB(z.MagnitudeSq());
        }

        /// <summary>
        /// Keep the phase of z within Pi/2 as its real part should be non-negative.
        /// </summary>
        /// <param name="z">The complex number to keep its phase.</param>
        /// <returns>Complex with same magnitude but its phase constrained.</returns>
        public static Complex KeepRealPositive(Complex z)
        {
            // Complex.Phase lies in (-π, π]; anything outside ±π/2 has a negative real part and is
            // clamped to the nearer boundary, keeping the magnitude.
            const double halfPi = Math.PI / 2.0;
            bool changed = false;
            double phase = z.Phase;

            if (phase < -halfPi)
            {
                phase = -halfPi;
                changed = true;
            }

            if (phase > halfPi)
            {
                phase = halfPi;
                changed = true;
            }

            // The original value is returned unchanged when no clamping was needed, so no polar
            // round trip error is introduced.
            return changed ? Complex.FromPolarCoordinates(z.Magnitude, phase) : z;
        }

        /// <summary>
        /// Compute the phase of the complex number in degree.
        /// </summary>
        /// <param name="z">The complex number.</param>
        /// <returns>The phase of z in degree.</returns>
        public static double PhaseDeg(this Complex z)
        {
            return (z.Phase * Constants.RadToDeg);
        }

        /// <summary>
        /// Check whether z is near zero.
        /// </summary>
        /// <param name="z">Number to check.</param>
        /// <param name="epsilon">Max absolute squared magnitude.</param>
        /// <returns>True when z.MagnitudeSq less than epsilon.</returns>
        public static bool IsApproxZero(this Complex z, double epsilon = 1e-10)
        {
            // epsilon is compared with the squared magnitude, so the default 1e-10 corresponds to
            // a magnitude of about 1e-5.
            return z.MagnitudeSq() < epsilon;
        }

        /// <summary>
        /// To check whether complex number z is a number.
        /// </summary>
        /// <param name="z">The complex number to check.</param>
        /// <returns>True if its real or imaginary part is NaN.</returns>
        public static bool IsNaN(this Complex z)
        {
            return (double.IsNaN(z.Real) || double.IsNaN(z.Imaginary));
        }

        /// <summary>
        /// Generates a random number from -1 to 1.
        /// </summary>
        /// <param name="rnd">The random generator.</param>
        /// <returns>A number from -1 to 1.</returns>
        public static double NextUnity(this System.Random rnd)
        {
            // Maps NextDouble's [0, 1) onto [-1, 1); 1 itself is never returned.
            return (2.0 * rnd.NextDouble() - 1.0);
        }


        // Efficient smart integer methods

        public static int Pow2(int n)
        {
            // Only valid for n from 0 to 30; 31 gives int.MinValue and the shift count is taken
            // modulo 32.
            return 1 << n;
        }

        public static bool IsPowerOfTwo(int x)
        {
            // A power of two has a single set bit, so clearing the lowest set bit with x & (x - 1)
            // leaves zero; 8 & 7 = 0, while 6 & 5 = 4.
            return (x > 0) && ((x & (x - 1)) == 0);
        }

        
        /// <summary>
        /// Counts halvings until the value falls to 2; 9 -&gt; 4 -&gt; 2 gives 3. Zero and negative
        /// inputs return 0.
        /// </summary>
        public static int Log2IntFloor(int x)
        {
            if (x < 2)
            {
                return 0;
            }
            else
            {
                if (x == 2)
                {
                    return 1;
                }
                else
                {
                    return (1 + Log2IntFloor(x >> 1));
                }
            }
        }

        /// <summary>
        /// Smallest res with 2^res &gt;= x; 9 gives 4 and 8 gives 3. For x above 2^30 the shift
        /// overflows and the loop does not end.
        /// </summary>
        public static int Log2IntCeil(int x)
        {
            if (x < 2)
            {
                return 0;
            }
            else
            {
                int res = 0;
                while ((1 << res) < x)
                {
                    res++;
                }

                return res;
            }
        }

        public static double Log2(double x)
        {
            // Multiplying by the precomputed 1/ln 2 replaces a division on every call.
            return log2inv * Math.Log(x);
        }

        // Efficient 10^n for integer n

        public static int Pow10(int n)
        {
            // Negative n returns 1. Results overflow int silently from n = 10.
            if (n <= 0)
            {
                return 1;
            }
            else
            {
                return (10 * Pow10(n - 1));
            }
        }

        public static double Pow(double x, int n)
        {
            // Linear recursion with n multiplications; negative n returns 1.0 instead of a
            // reciprocal, so Pow10Neg handles negative exponents itself.
            if (n <= 0)
            {
                return 1.0;
            }
            else
            {
                return (x * Pow(x, n - 1));
            }
        }

        public static double Pow10Neg(int n)
        {
            if (n >= 0)
            {
                return Pow10(n);
            }
            else
            {
                // Negative exponents are computed as a reciprocal; -3 gives 1/1000 = 0.001.
                return (1.0 / Pow10(-n));
            }
        }

        //
        // Comparing numbers
        //

        /// <summary>
        /// Check whether numbers a and b are near, the considered margin is at least epsilon.
        /// </summary>
        /// <param name="a">First number.</param>
        /// <param name="b">Second number.</param>
        /// <param name="epsilon">Minimal margin.</param>
        /// <returns><code>true</code> if a and b ar the same with a margin of at least epsilon.</returns>
        public static bool EqualsApproximately(this double a, double b, double epsilon = 1e-10)
        {
            // Special case for infinity. Infinity - infiniy creates NaN
            if (double.IsInfinity(a))
            {
                // Infinity minus infinity would be NaN, so infinite a matches only an infinity of
                // the same sign.
                return (double.IsNegativeInfinity(a) && double.IsNegativeInfinity(b))
                    || (double.IsPositiveInfinity(a) && double.IsPositiveInfinity(b));
            }

            // NaN's are considered equal
            if (double.IsNaN(a))
            {
                return double.IsNaN(b);
            }
            // Abs(x - nan) produces NaN and "NaN < small" produces false
            // reversing the check fixes that.
            if (double.IsNaN(b))
            {
                // Reached only when a is not NaN, so this always returns false.
                return double.IsNaN(a);
            }

            // Absolute tolerance regardless of magnitude; 1e12 and 1e12 + 1 count as different
            // under the default epsilon.
            return Math.Abs(a - b) < epsilon;
        }

        /// <summary>
        /// Check whether numbers a and b are near, the consideration of margin is percentage relative to a.
        /// </summary>
        /// <param name="a">First number, considered to be the original value.</param>
        /// <param name="b">Second number, considered to be the approximation.</param>
        /// <param name="percent">Maximal relative deviation in percent.</param>
        /// <returns><code>true</code> if a and b ar the same with a margin at most 'percent'.</returns>
        public static bool EqualsApproximatelyPercent(this double a, double b, double percent = 1e-8)
        {
            // Special case for infinity. Infinity - infiniy creates NaN
            if (double.IsInfinity(a))
            {
                return (double.IsNegativeInfinity(a) && double.IsNegativeInfinity(b))
                    || (double.IsPositiveInfinity(a) && double.IsPositiveInfinity(b));
            }

            // NaN's are considered equal
            if (double.IsNaN(a))
            {
                return double.IsNaN(b);
            }
            // Abs(x - nan) produces NaN and "NaN < small" produces false
            // reversing the check fixes that.
            if (double.IsNaN(b))
            {
                return double.IsNaN(a);
            }

            // Dividing by zero is avoided; b is then compared against percent/100 as an absolute
            // margin.
            if (a == 0.0)
            {
                return (Math.Abs(b) < 0.01 * percent);
            }

            // Relative deviation in percent; with percent = 1, a = 200 and b = 201 gives 0.005 <
            // 0.01, so true.
            return (Math.Abs(1.0 - b / a) < 0.01 * percent);
        }

        /// <summary>
        /// Check whether 2 complex numbers are near, the considered margin is at least epsilon.
        /// </summary>
        /// <param name="a">First number.</param>
        /// <param name="b">Second number.</param>
        /// <param name="epsilon">Minimal margin for real and imaginary part.</param>
        /// <returns><code>true</code> if a and b are the same with a margin of at least epsilon.</returns>
        public static bool EqualsApproximately(this Complex a, Complex b, double epsilon = 1e-10)
        {
            // Each part is checked on its own with the same epsilon, so NaN and infinity rules
            // apply per component.
            return a.Real.EqualsApproximately(b.Real, epsilon) && a.Imaginary.EqualsApproximately(b.Imaginary, epsilon);
        }

        /// <summary>
        /// Round a double value into an Int32.
        /// </summary>
        /// <param name="d">The double to round.</param>
        /// <param name="roundingMode">the mode for rounding.</param>
        /// <returns>The rounded d to the nearest integer.</returns>
        public static int RoundToInt(this double d, MidpointRounding roundingMode = MidpointRounding.AwayFromZero)
        {
            // The default AwayFromZero rounds 2.5 to 3, whereas Math.Round's own default would
            // give 2. Values outside int range give an unspecified result from the cast.
            return (int)Math.Round(d, roundingMode);
        }

        /// <summary>
        /// Convert a double to Int32, rounding towardds zero (return the integer part).
        /// </summary>
        /// <param name="d">The double to cut off decimals.</param>
        /// <returns>The integer part of d.</returns>
        public static int FloorToInt(this double d)
        {
            // The cast truncates toward zero, so -2.7 gives -2, not -3.
            return (int)d;
        }

        /// <summary>
        /// Round a double value to the given interval, e.g. RoundToInterval(97.4, 100) -> 100.
        /// </summary>
        /// <param name="d">The value to round.</param>
        /// <param name="interval">Interval to round.</param>
        /// <returns>d rounded to the given interval.</returns>
        public static int RoundToInterval(this double d, int interval, MidpointRounding roundingMode = MidpointRounding.AwayFromZero)
        {
            // Rounding happens on the quotient, then scales back; 97.4 / 100 = 0.974 rounds to 1,
            // giving 100. interval must not be zero.
            return (int)Math.Round(d / (double)interval, roundingMode) * interval;
        }
    }
}

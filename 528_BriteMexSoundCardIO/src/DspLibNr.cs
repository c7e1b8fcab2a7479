using System;
using System.Collections.Generic;
using System.Numerics;

namespace BriteMex.SoundCardIO
{
    // See http://www.nr.com/
    static class DspLibNr
    {
        /// <summary>
        /// Solves the tridiagonal system for natural-spline second derivatives. n is the shortest
        /// of the three arrays and must be at least 2, otherwise u or y2[n - 2] is indexed out of
        /// range. x must be strictly increasing, since equal neighbours divide by zero.
        /// </summary>
        internal static void CubicSplineNaturalConstants(Double[] x, Double[] y, Double[] y2)
        {
            // This routine stores an array y2[0..n-1] with second derivatives of
            // the interpolating function at the tabulated points pointed to by x i and y i.
            int i, k, n = Math.Min(Math.Min(x.Length, y.Length), y2.Length);
            Double p, sig;
            Double[] u = new Double[n - 1];
            // Natural boundary means zero second derivative at both ends. u[0] must be zero
            // because the first decomposition step reads u[i - 1].
            y2[0] = u[0] = 0.0; // Set the lower boundary condition to be “natural”
            for (i = 1; i < n - 1; i++) //the decomposition loop of the tridiagonal algorithm. 
            {
                // sig is the relative position of x[i] between its neighbours, for example 0.25
                // when x is 0, 1, 4.
                sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
                p = sig * y2[i - 1] + 2.0; // y2 and u are used for temporary storage of the decomposed factors.
                y2[i] = (sig - 1.0) / p;
                // This is the difference of the right and left secant slopes, which is zero
                // wherever the data is locally linear.
                u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
                u[i] = (6.0 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
            }
            // With qn and un both zero the next line reduces to y2[n - 1] = 0. Changing them gives
            // a clamped end with a given first derivative instead.
            Double qn = 0.0;//; Set the upper boundary condition to natural
            Double un = 0.0;
            y2[n - 1] = (un - qn * u[n - 2]) / (qn * y2[n - 2] + 1.0);
            // This must run downward, because each y2[k] uses the already final y2[k + 1].
            for (k = n - 2; k >= 0; k--) //the backsubstitution loop of the tridiagonal algorithm 
            {
                y2[k] = y2[k] * y2[k + 1] + u[k];
            }
        }

        /// <summary>
        /// This is the same natural spline for samples at unit spacing (x = 0, 1, 2, ...), so it
        /// pairs with the three-argument CubicSplint below. The same n &gt;= 2 precondition
        /// applies.
        /// </summary>
        internal static void CubicSplineNaturalConstants(Double[] y, Double[] y2)
        {
            // This routine stores an array y2[0..n-1] with second derivatives of
            // the interpolating function at the tabulated points pointed to by x i and y i.
            int i, k, n = Math.Min(y.Length, y2.Length);
            Double p, sig;
            Double[] u = new Double[n - 1];
            y2[0] = u[0] = 0.0; // Set the lower boundary condition to be “natural”
            for (i = 1; i < n - 1; i++) //the decomposition loop of the tridiagonal algorithm. 
            {
                // With equal spacing sig is always one half, and the divisor x[i + 1] - x[i - 1]
                // becomes 2.0.
                sig = 0.5;
                p = sig * y2[i - 1] + 2.0; // y2 and u are used for temporary storage of the decomposed factors.
                y2[i] = (sig - 1.0) / p;
                u[i] = (y[i + 1] - y[i]) - (y[i] - y[i - 1]);
                u[i] = (6.0 * u[i] / 2.0 - sig * u[i - 1]) / p;
            }
            Double qn = 0.0;//; Set the upper boundary condition to natural
            Double un = 0.0;
            y2[n - 1] = (un - qn * u[n - 2]) / (qn * y2[n - 2] + 1.0);
            for (k = n - 2; k >= 0; k--) //the backsubstitution loop of the tridiagonal algorithm 
            {
                y2[k] = y2[k] * y2[k + 1] + u[k];
            }
        }

        /// <summary>
        /// xa must be ascending and y2a must come from CubicSplineNaturalConstants on the same xa
        /// and ya. An x outside the table is not rejected; the end interval's polynomial is
        /// extrapolated.
        /// </summary>
        internal static Double CubicSplint(Double[] xa, Double[] ya, Double[] y2a, Double x)
        {
            int n = Math.Min(Math.Min(xa.Length, ya.Length), y2a.Length), klo, khi, k;
            Double h, b, a;


            // Given the arrays xa[0..n-1] and ya[0..n-1], which tabulate a function (with the
            // xaiâ€™s in order), and given the array y2a[0..n-1], which is the output from
            // cubicSpline above, and given a value of x, this routine returns a cubic-spline
            // interpolated value y.
            klo = 0; khi = n - 1; // We will ﬁnd the right place in the table by means of bisection.
            // This is optimal if sequential calls to this
            // routine are at random values of
            // x . If sequential calls are in order,
            // and closely spaced, one would do better to store previous values of
            // klo and khi and test if they remain appropriate on the next call

            while (khi - klo > 1) //subdivide a ccording to their overlap
            {
                // The bisection keeps xa[klo] <= x < xa[khi]. It takes about log2(n) steps, for
                // example 10 for a 1024-point table.
                k = (khi + klo) >> 1;
                if (xa[k] > x)
                {
                    khi = k;
                }
                else
                {
                    klo = k;
                }
            }
            // h is zero when two table abscissae are equal, and then a and b become non-finite.
            h = xa[khi] - xa[klo];
            // a and b are the linear weights and add up to 1. At x == xa[klo], a = 1 and b = 0, so
            // the result is exactly ya[klo].
            a = (xa[khi] - x) / h;
            b = (x - xa[klo]) / h;

            // Cubic spline polynomial is now evaluated. See Eq, 3.3.3
            return a * ya[klo] + b * ya[khi] + ((a * a * a - a) * y2a[klo] + (b * b * b - b) * y2a[khi]) * (h * h) / 6.0;
        }


        /// <summary>
        /// The caller supplies the interval start klo and skips the bisection. klo + 1 must be a
        /// valid index, and x is expected to lie between xa[klo] and xa[klo + 1].
        /// </summary>
        internal static Double CubicSplintLo(Double[] xa, Double[] ya, Double[] y2a, Double x, int klo)
        {
            Double h, b, a;
            int khi = klo + 1;

            h = xa[khi] - xa[klo];
            a = (xa[khi] - x) / h;
            b = (x - xa[klo]) / h;

            // Cubic spline polynomial is now evaluated. See Eq, 3.3.3
            return a * ya[klo] + b * ya[khi] + ((a * a * a - a) * y2a[klo] + (b * b * b - b) * y2a[khi]) * (h * h) / 6.0;
        }


        /// <summary>
        /// The x values are array indices at unit spacing, for example x = 3.25 uses points 3 and 4
        /// with a = 0.75. x must lie in [0, length - 2], because x == length - 1 makes khi index
        /// past the end.
        /// </summary>
        internal static Double CubicSplint(Double[] ya, Double[] y2a, Double x)
        {
            Double h, b, a;
            // The (int) cast truncates toward zero, so a negative x lands in the wrong interval
            // rather than failing.
            int klo = (int)x, khi = klo + 1;
            h = 1.0;//1.0 distance between the points to be interpolated
            a = (khi - x) / h;
            b = (x - klo) / h;

            // Cubic spline polynomial is now evaluated. See Eq, 3.3.3
            return a * ya[klo] + b * ya[khi] + ((a * a * a - a) * y2a[klo] + (b * b * b - b) * y2a[khi]) * (h * h) / 6.0;
        }

        /// <summary>
        /// This is piecewise-linear interpolation on an ascending xa. Outside [xa[0], xa[n - 1]] it
        /// returns 0 rather than clamping or extrapolating. An empty list throws on xa[0].
        /// </summary>
        internal static Double LinearSplint(IList<double> xa, IList<double> ya, Double x)
        {
            int n = Math.Min(xa.Count, ya.Count), klo, khi, k;

            if (xa[0] <= x && x <= xa[n - 1])
            {
                klo = 0; khi = n - 1; // We will find the right place in the table by means of bisection.

                while (khi - klo > 1) //subdivide a ccording to their overlap
                {
                    k = (khi + klo) >> 1;
                    if (xa[k] > x)
                        khi = k;
                    else
                        klo = k;
                }
                // For example, with xa = {100, 200}, ya = {1, 3} and x = 150, the result is 2 /
                // 100 * 50 + 1 = 2.
                return (ya[khi] - ya[klo]) / (xa[khi] - xa[klo]) * (x - xa[klo]) + ya[klo];
            }
            else
            {
                return 0.0;
            }
        }
        /// <summary>
        /// This is the Complex counterpart of the linear interpolation above, with the same zero
        /// result outside the table range.
        /// </summary>
        internal static Complex LinearSplint(IList<Double> xa, IList<Complex> ya, Double x)
        {
            int n = Math.Min(xa.Count, ya.Count), klo, khi, k;

            if (xa[0] <= x && x <= xa[n - 1])
            {
                klo = 0; khi = n - 1; // We will find the right place in the table by means of bisection.

                while (khi - klo > 1) //subdivide a ccording to their overlap
                {
                    k = (khi + klo) >> 1;
                    if (xa[k] > x)
                        khi = k;
                    else
                        klo = k;
                }
                // Real and imaginary parts are interpolated separately, so magnitude and phase are
                // not interpolated linearly.
                return (ya[khi] - ya[klo]) / (xa[khi] - xa[klo]) * (x - xa[klo]) + ya[klo];
            }
            else
            {
                return Complex.Zero;
            }
        }


        /// <summary>
        /// The abscissae are the list indices 0..n-1, so index 2.5 averages ya[2] and ya[3].
        /// Outside that range it returns 0.
        /// </summary>
        internal static Double LinearSplint(IList<Double> ya, Double index)
        {
            int n = ya.Count, klo, khi, k;

            if (0 <= index && index <= n - 1)
            {
                klo = 0; khi = n - 1; // We will find the right place in the table by means of bisection.

                while (khi - klo > 1) //subdivide a ccording to their overlap
                {
                    k = (khi + klo) >> 1;
                    if (k > index)
                        khi = k;
                    else
                        klo = k;
                }
                // After the bisection khi - klo is always 1, so the divisor is 1.
                return (ya[khi] - ya[klo]) / (khi - klo) * (index - klo) + ya[klo];
            }
            else
            {
                return 0.0;
            }
        }
        /// <summary>
        /// This is the Complex version of index-based interpolation and returns Complex.Zero
        /// outside [0, n - 1].
        /// </summary>
        internal static Complex LinearSplint(IList<Complex> ya, Double index)
        {
            int n = ya.Count, klo, khi, k;

            if (0 <= index && index <= n - 1)
            {
                klo = 0; khi = n - 1; // We will find the right place in the table by means of bisection.

                while (khi - klo > 1) //subdivide a ccording to their overlap
                {
                    k = (khi + klo) >> 1;
                    if (k > index)
                        khi = k;
                    else
                        klo = k;
                }
                return (ya[khi] - ya[klo]) / (khi - klo) * (index - klo) + ya[klo];
            }
            else
            {
                return Complex.Zero;
            }
        }

        internal static void SWAP(ref Double d1, ref Double d2)
        {
            Double temp;
            temp = d1; d1 = d2; d2 = temp;

        }
        //Replaces data[1..2*nn] by its discrete Fourier transform if 
        internal static void FFTNRfour1(Double[] data, Int32 isign)
        {
            //isign is input as 1; or replaced by its inverse discrete Fourier transform times nn if isign is input as −1. 
            //data is a complex array of length nn or, equivalently, a real array of length 2*nn.
            //nn must be an integer power of 2 (this is not checked for!).

            int nn = data.Length / 2;
            int n, mmax, m, j, istep, i;
            Double wtemp, wr, wpr, wpi, wi, theta;
            Double tempr, tempi;
            n = nn << 1;
            j = 1;
            for (i = 1; i < n; i += 2)
            {
                //This is the bit-reversal section of the routine.
                if (j > i) //Exchange the two complex numbers.
                {
                    // Swapping only when j > i exchanges each bit-reversed pair once; swapping at
                    // j < i as well would undo it.
                    SWAP(ref data[j - 1], ref data[i - 1]);
                    SWAP(ref data[j], ref data[i]);
                }
                m = nn;
                // This adds one to j in bit-reversed order: high-order ones are cleared until a
                // zero bit is found.
                while (m >= 2 && j > m)
                {
                    j -= m;
                    m >>= 1;
                }
                j += m;
            }
            //Here begins the Danielson-Lanczos section of the routine.
            mmax = 2;
            while (n > mmax) //Outer loop executed log2 nn times.
            {
                //Initialize the trigonometric recurrence
                istep = mmax << 1;
                // The constant is 2π. The sign of isign picks the exponent sign, so isign -1 gives
                // the unnormalised inverse, which is nn times too large.
                theta = isign * (6.28318530717959 / mmax);

                wtemp = Math.Sin(0.5 * theta);
                // wpr = -2 sin²(θ/2) = cos θ - 1 is used instead of cos θ directly, which loses
                // less precision in the recurrence for small θ.
                wpr = -2.0 * wtemp * wtemp;
                wpi = Math.Sin(theta);
                wr = 1.0;
                wi = 0.0;
                for (m = 1; m < mmax; m += 2)
                {
                    //Here are the two nested inner loops.
                    for (i = m; i <= n; i += istep)
                    {
                        // This is the butterfly: the odd half is rotated by the twiddle (wr, wi)
                        // and then added to and subtracted from the even half.
                        j = i + mmax; //This is the Danielson-Lanczos formula:
                        tempr = wr * data[j - 1] - wi * data[j];
                        tempi = wr * data[j] + wi * data[j - 1];

                        data[j - 1] = data[i - 1] - tempr;
                        data[j] = data[i] - tempi;
                        data[i - 1] += tempr;
                        data[i] += tempi;
                    }
                    wtemp = wr;//Trigonometric recurrence.
                    // The twiddle factor is advanced by multiplying with e^{iθ} through the
                    // recurrence rather than calling Sin and Cos for every m.
                    wr = wtemp * wpr - wi * wpi + wr;
                    wi = wi * wpr + wtemp * wpi + wi;
                }
                mmax = istep;
            }
        }


        /// data is a real array, it is assumed, that ImaginaryPart of data is 0
        /// isign = 1 : output is complex, length of resulting vector is data.Length + 2
        /// isign = -1: output is real, data.Length must be a power of 2!
        internal static void FFTPow2(Double[] data, Int32 isign)
        {
            int len = data.Length;
            uint i, i1, i2, i3, i4;
            /* Calculate the FFT of an array "data" which contains
            isign = 1.     length/2 complex values
            isign = -1.     length/2 complex values
            The data array is NOT a std::complex<double> array, but has alternating reakl&imag parts.
            Length of data must be(!!) power of 2
            The length of std::complex values is half of the length of the underlying valarray
            The input data are replaced by their transform.
            The transform is negative for isign = 1 and positive for isign = -1:
            inverse transform of the output gives (times length) back the input.
            The result in this interpretation is real.

            This is called the real-valued algorithm, adapted from Num. Recip. C book.
            It's a literal adaptation of the description of the routine realft
            in the following book :Press & Teukolsky & Vetterlin & Flannery:"Numerical Recipes in C", 2nd ed, pp. 507 - 509.
            Details The data array provided as argument represents length/2 complex numbers v_j,
            for j = 0 here, and 1..length / 4 below,
            as well as one further complex number, w, which is implicitly equal to the complex number
            conjugate(v_0).So, the real "data" array of length = 2^(d - 1) is internally interpreted as
            length/2 = 2^(d - 2) complex numbers v_j stored as re(v_0); re(v_1); im(v_1); re(v_2); im(v_2); re(v_3); im(v_3); ..................; re(v_{length / 4 - 1}); im(v_{length / 4 - 1})
            and additionally one more complex number, w , which is only implicitly stored as v_0 = re(v_0)
            The FFT of these complex numbers is stored (i.e. on the entrance of the routine onto the "data" array) as :
            F_0 = re(v_0) + re(v_{length / 4}); F_{length / 4 + 1} = re(v_0) - re(v_{length / 4}); F_1 = Re(v_1) - Im(v_{length / 4 - 1}); F_{length / 4 - 1} = Re(v_1) + Im(v_{length / 4 - 1}); .............................................................; F_j = Re(v_j) - Im(v_{length / 4 - j}); F_{length / 4 - j} = Re(v_j) + Im(v_{length / 4 - j}); F_{length / 4} = Re(v_{length / 4}) - Im(v_0)
            So this is an Discrete Fourier / Fourier Series transformation algorithm, and the data can be (?)
            understood as FFT, even if the "complex" data is not stored directly on the data array.The waveform is real (at least in my examples).

            The principle here is to exploit the desymmetrization to increase the efficency of the algorithm.
            Historically, this routine has been called more often for transformations of the type
            "time" -> "freq" -> "time" (calling the routine with isign =  1 and isign = -1 consequently),
            which gives back the waveform multiplied by the length of the array.
                The algorithm can be implemented by an arbitrary length between minimum & maximum admitted values.
                Notice however, that the described algorithm only works "coherently" for array sizes power of two !!

            International conventions called the
            forward transform = isign = -1
            inverse transform = isign = +1
            Others call the
            forward transform = isign =  1
            inverse transform = isign = -1
            Obviously, they take the "forward" transformation = "analysis, to give their allocation of signs of the exponent
            */

            int n = len;
            Double c1 = 0.5, c2, h1r, h1i, h2r, h2i;
            Double wr, wi, wpr, wpi, wtemp, theta;

            // θ = π / (n/2), the angle step for the unpacking twiddles. With n = 8 it is π/4.
            theta = 3.141592653589793 / (n >> 1);

            if (isign == 1) ///*data array contains iideally the time series
            {
                c2 = -0.5;
                // The forward direction transforms first and unpacks after; the inverse below
                // repacks first and runs the complex FFT last. This order must not be swapped.
                FFTNRfour1(data, 1); //*calculate the FFT of the time series if it's negative in the exponent.
            }
            else
            {
                c2 = 0.5; /* data contains the FFT of a spectrum */
                theta = -theta;
            }

            wtemp = Math.Sin(0.5 * theta);
            wpr = -2.0 * wtemp * wtemp;
            wpi = Math.Sin(theta);
            // The twiddle starts at e^{iθ} rather than 1, because index 0 is handled separately
            // after the loop.
            wr = 1.0 + wpr;
            wi = wpi;

            for (i = 1; i < (n >> 2); i++) /* start of for-loop */
            {
                // i1/i2 are re/im of bin i and i3/i4 of bin n/2 - i in complex terms. The pair is
                // updated together, so each symmetric pair is touched only once.
                i2 = 1 + (i1 = i + i);
                i4 = 1 + (i3 = (uint)(n - i1));

                h1r = c1 * (data[i1] + data[i3]);
                h1i = c1 * (data[i2] - data[i4]);
                h2r = -c2 * (data[i2] + data[i4]);
                h2i = c2 * (data[i1] - data[i3]);

                data[i1] = h1r + wr * h2r - wi * h2i;
                data[i2] = h1i + wr * h2i + wi * h2r;
                data[i3] = h1r - wr * h2r + wi * h2i;
                data[i4] = -h1i + wr * h2i + wi * h2r;

                wr = (wtemp = wr) * wpr - wi * wpi + wr;//change phase in the direction of the Fourier coefficients
                wi = wi * wpr + wtemp * wpi + wi;
            }

            if (isign == 1)//change zero and NyquistFrequency coefficients
            {
                // Since DC and Nyquist are both real they share slot 0 and slot 1. Here they are
                // separated as data[0] + data[1] and data[0] - data[1].
                data[0] = (h1r = data[0]) + data[1];
                data[1] = h1r - data[1];
            }
            else
            {
                // The half factor c1 undoes the doubling in the sum and difference, making the
                // inverse's scale match the loop's halved h1 and h2.
                data[0] = c1 * ((h1r = data[0]) + data[1]);
                data[1] = c1 * (h1r - data[1]);
                FFTNRfour1(data, -1);
            }
        }

    }
}

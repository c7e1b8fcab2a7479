using NorsaVel.NumLib.Matrix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Runtime;

namespace NorsaVel.WAICalculation
{
    /// <summary>
    /// This class represent the formula to recombine h0, y0 and h, y
    /// </summary>
    public static class ComplexModel
    {
        /// <summary>
        /// Linear least squares through the normal equations (A^H A)^-1 A^H b; needs at least two
        /// rows or the 2x2 inverse is singular.
        /// </summary>
        public static Tuple<Complex, Complex> FitH0Y0_HZ(IEnumerable<Tuple<Complex, Complex>> hyList)
        {
            var count = hyList.Count();
            var b = new Complex[count];

            var a = new Complex[count, 2];
            var i = 0;

            foreach (var x in hyList)
            {
                // Rewrites the model as h*Z = H0*Z0 - h... in linear form with unknowns x0[0] and
                // x0[1]; a zero Y makes this reciprocal infinite.
                var zy = Complex.Reciprocal(x.Item2);
                b[i] = x.Item1 * zy;
                a[i, 0] = zy;
                a[i, 1] = -x.Item1;
                i++;
            }
            var aH = CMatrix.ConjugateTranspose(a);
            var ar = CMatrix.Inverse(CMatrix.Multiply(aH, a));
            var bt = CMatrix.MultiplyVector(aH, b);
            var x0 = CMatrix.MultiplyVector(ar, bt);
            // The second unknown is the reciprocal of Y0, so it is inverted back.
            return new Tuple<Complex, Complex>(x0[0], 1 / x0[1]);
        }

        public static Tuple<Complex, Complex> FitH0Y0_YFraction(IEnumerable<Tuple<Complex, Complex>> hyList)
        {
            var count = hyList.Count();
            var b = new Complex[count];

            var a = new Complex[count, 2];
            var i = 0;

            foreach (var x in hyList)
            {
                b[i] = 1;
                // Each row states 1 = x0[0] / (h*y) - x0[1] / y, which weights residuals relative
                // to Y.
                a[i, 0] = 1 / ( x.Item1 * x.Item2);
                a[i, 1] = -1 / x.Item2;
                i++;
            }
            var aH = CMatrix.ConjugateTranspose(a);
            var ar = CMatrix.Inverse(CMatrix.Multiply(aH, a));
            var bt = CMatrix.MultiplyVector(aH, b);
            var x0 = CMatrix.MultiplyVector(ar, bt);
            // The first unknown is H0*Y0, so H0 is recovered by dividing by Y0.
            return new Tuple<Complex, Complex>(x0[0] / x0[1], x0[1]);
        }

        /// <summary>
        /// Same linear system as the Y fit with each row scaled by 1/(|Y| + x); x = 0 gives
        /// relative weighting, a large x approaches the plain Y fit.
        /// </summary>
        public static Tuple<Complex, Complex> FitH0Y0_Epsilon(IEnumerable<Tuple<Complex, Complex>> hyList, double x)
        {
            var count = hyList.Count();
            var b = new Complex[count];

            var a = new Complex[count, 2];
            var i = 0;

            foreach (var hy in hyList)
            {
                var w = (Complex)(1 / (hy.Item2.Magnitude + x));
                b[i] = w * hy.Item2;
                a[i, 0] = w / hy.Item1;
                a[i, 1] = -w;
                i++;
            }
            var aH = CMatrix.ConjugateTranspose(a);
            var ar = CMatrix.Inverse(CMatrix.Multiply(aH, a));
            var bt = CMatrix.MultiplyVector(aH, b);
            var x0 = CMatrix.MultiplyVector(ar, bt);
            return new Tuple<Complex, Complex>(x0[0] / x0[1], (x0[1]));
        }

        /// <summary>
        /// Each row states y = x0[0] / h - x0[1], unweighted, so cavities with large |Y| dominate
        /// the fit.
        /// </summary>
        public static Tuple<Complex, Complex> FitH0Y0_Y(IEnumerable<Tuple<Complex, Complex>> hyList)
        {
            var count = hyList.Count();
            var b = new Complex[count];

            var a = new Complex[count, 2];
            var i = 0;

            foreach (var x in hyList)
            {
                b[i] = x.Item2;
                a[i, 0] = (Complex)1 / x.Item1;
                a[i, 1] = -1;
                i++;
            }
            var aH = CMatrix.ConjugateTranspose(a);
            var ar = CMatrix.Inverse(CMatrix.Multiply(aH, a));
            var bt = CMatrix.MultiplyVector(aH, b);
            var x0 = CMatrix.MultiplyVector(ar, bt);
            return new Tuple<Complex, Complex>(x0[0] / x0[1], x0[1]);
        }


        /// <summary>
        /// Fast inlined calculation of Y from h0y0 and h
        /// </summary>
        /// <param name="h0y0">The link between Q and impedance</param>
        /// <param name="h">The measured h</param>
        /// <returns>The Y</returns>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Complex Y(Tuple<Complex, Complex> h0y0, Complex h)
        {
            // Example: H0 = 2, Y0 = 1, h = 1 gives Y = 1 * (2 / 1 - 1) = 1.
            return h0y0.Item2 * (h0y0.Item1 / h - 1);
        }

        /// <summary>
        /// Fast inlined calculation of Y from h0y0 and h passing h as ref
        /// </summary>
        /// <param name="h0y0">The link between Q and impedance</param>
        /// <param name="h">The measured h</param>
        /// <returns>The Y</returns>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Complex YFast(Tuple<Complex, Complex> h0y0, ref Complex h)
        {
            return h0y0.Item2 * (h0y0.Item1 / h - 1);
        }
        
        /// <summary>
        /// Fast inlined calculation of H from h0y0 and Y 
        /// </summary>
        /// <param name="h0y0">The link between Q and impedance</param>
        /// <param name="y">The admittance</param>
        /// <returns>The H</returns>
        [TargetedPatchingOptOut("Performance critical to inline across NGen image boundaries")]
        public static Complex H(Tuple<Complex, Complex> h0y0, Complex y)
        {
            // Inverse of Y: with H0 = 2, Y0 = 1, Y = 1 this gives H = 2 * 1 / 2 = 1.
            return h0y0.Item1 * h0y0.Item2 / (h0y0.Item2 + y);
        }

        /// <summary>
        /// Estimate how significant one fits with the admittance fraction, the worst chi2
        /// </summary>
        public static double WorstYFractionFit(Tuple<Complex, Complex> h0y0, IEnumerable<Tuple<Complex, Complex>> hyList)
        {
            double worst = 0;
            foreach (var hy in hyList)
            {
               // Relative squared deviation of the modelled admittance from the cavity's own
               // admittance.
               var ydev = NumLib.Functions.MagnitudeSq(Y(h0y0, hy.Item1) / hy.Item2 - 1);
                if (ydev > worst) worst = ydev;
            }
            // Square root of the largest squared deviation, so this is a magnitude rather than a
            // chi2 value.
            return Math.Sqrt(worst);
        }

        /// <summary>
        /// Estimate how significant one fits with the admittance fraction, the summed chi2
        /// </summary>
        public static double YFractionChi2(Tuple<Complex, Complex> h0y0, IEnumerable<Tuple<Complex, Complex>> hyList)
        {
            double chi2 = 0;
            foreach (var hy in hyList)
            {
                // Unlike WorstYFractionFit the sum is returned without a square root.
                chi2 += NumLib.Functions.MagnitudeSq(Y(h0y0, hy.Item1) / hy.Item2 - 1);
            }
            return chi2;
        }
    }
}

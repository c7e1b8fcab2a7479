using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
namespace NorsaVel.NumLib.Interpolation
{
    /// <summary>
    /// Interpolation with linear algorithm
    /// </summary>

    public static class Linear
    {
        /// <summary>
        /// Calculate interpolation value
        /// </summary>
        /// <param name="xa">X vector</param>
        /// <param name="ya">Y vector</param>
        /// <param name="x">X value where to get interpolated value</param>
        /// <returns>Linear interpolation value </returns>
        public static double Interpolate(IList<double> xa, IList<double> ya, double x)
        {
            if (xa == null || ya == null || xa.Count == 0 || xa.Count != ya.Count)
            {
                throw new ArgumentException("xa == null || ya == null || xa.Count == 0 || xa.Count != ya.Count");
            }

            // Values outside the x range are clamped to the end values instead of being
            // extrapolated. xa must be ascending for the search below.
            if (x <= xa[0])
            {
                return ya[0];
            }
            else if (x >= xa[xa.Count - 1])
            {
                return ya[xa.Count - 1];
            }

            return LinearSplint(xa, ya, x);
        }

        /// <summary>
        /// Calculate interpolation value
        /// </summary>
        /// <param name="xa">X vector</param>
        /// <param name="ya">Y vector</param>
        /// <param name="x">X value where to get interpolated value</param>
        /// <returns>Linear interpolation value </returns>
        public static Complex Interpolate(IList<double> xa, IList<Complex> ya, double x)
        {
            if (xa == null || ya == null || xa.Count == 0 || xa.Count != ya.Count)
            {
                throw new ArgumentException("xa == null || ya == null || xa.Count == 0 || xa.Count != ya.Count");
            }

            if (x <= xa[0])
            {
                return ya[0];
            }
            else if (x >= xa[xa.Count - 1])
            {
                return ya[xa.Count - 1];
            }

            return LinearSplint(xa, ya, x);
        }

        /// <summary>
        /// Calculate interpolation value
        /// </summary>
        /// <param name="xa">X vector</param>
        /// <param name="ya">Y vector</param>
        /// <param name="x">X value where to get interpolated value</param>
        /// <returns>Linear interpolation value </returns>
        public static Tuple<Complex, Complex> Interpolate(IList<double> xa, IList<Tuple<Complex, Complex>> ya, double x)
        {
            if (xa == null || ya == null || xa.Count == 0 || xa.Count != ya.Count)
            {
                throw new ArgumentException("xa == null || ya == null || xa.Count == 0 || xa.Count != ya.Count");
            }

            if (x <= xa[0])
            {
                return ya[0];
            }
            else if (x >= xa[xa.Count - 1])
            {
                return ya[xa.Count - 1];
            }

            return LinearSplint(xa, ya, x);
        }


        /// <summary>
        /// Calculate interpolation value
        /// </summary>
        /// <param name="ya">Y vector</param>
        /// <param name="index">Double index</param>
        /// <returns>Linear interpolation value </returns>
        public static double Interpolate(IList<double> ya, double index)
        {
            if (ya == null || ya.Count == 0)
            {
                throw new ArgumentException("ya == null || ya.Count == 0");
            }

            // The index is a fractional position in ya. Example: 1.25 gives ya[1] +
            // 0.25*(ya[2]-ya[1]).
            if (index <= 0)
            {
                return ya[0];
            }
            else if (index >= ya.Count - 1)
            {
                return ya[ya.Count - 1];
            }

            return LinearSplint(ya, index);
        }


        /// <summary>
        /// Calculate interpolation value
        /// </summary>
        /// <param name="ya">Y vector</param>
        /// <param name="index">Double index</param>
        /// <returns>Linear interpolation value </returns>
        public static Complex Interpolate(IList<Complex> ya, double index)
        {
            if (ya == null || ya.Count == 0)
            {
                throw new ArgumentException("ya == null || ya.Count == 0");
            }

            if (index <= 0)
            {
                return ya[0];
            }
            else if (index >= ya.Count - 1)
            {
                return ya[ya.Count - 1];
            }

            return LinearSplint(ya, index);
        }

        /// <summary>
        /// Calculate interpolation value
        /// </summary>
        /// <param name="xy">X and Y vector</param>
        /// <param name="x">X value where to get interpolated value</param>
        /// <returns>Linear interpolation value </returns>
        /// <remarks>This is usefull method for spline interpolation, tht is based on tuple of two arrays</remarks>
        public static double Interpolate(Tuple<IList<double>, IList<double>> xy, double x)
        {
            return Interpolate(xy.Item1, xy.Item2, x);
        }

        /// <summary>
        /// Private work class method for default system interpolation 
        /// </summary>
        /// <param name="xa">X vector</param>
        /// <param name="ya">Y vector</param>
        /// <param name="x">X value where to get interpolated value</param>
        /// <returns>Liner splint </returns>
        private static double LinearSplint(IList<double> xa, IList<double> ya, double x)
        {
            int n = xa.Count;

            if (n == 0)
            {
                throw new ArgumentException("Length cannot be 0");
            }

            if (x < xa[0] || x > xa[n - 1])
            {
                throw new ArgumentException("Wrong x: " + x);
            }

            int high;
            int low = 0;
            high = n - 1;

            #region Find index
            // Binary search keeps xa[low] <= x < xa[high]. With repeated x values the divisor can
            // become zero.
            while (high - low > 1)
            {
                var mid = (high + low) >> 1;
                if (xa[mid] > x)
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }
            }
            #endregion

            return (ya[high] - ya[low]) / (xa[high] - xa[low]) * (x - xa[low]) + ya[low];
        }



        /// <summary>
        /// Private work class method for default system interpolation 
        /// </summary>
        /// <param name="xa">X vector</param>
        /// <param name="ya">Y vector</param>
        /// <param name="x">X value where to get interpolated `value</param>
        /// <returns>Liner splint </returns>
        private static Complex LinearSplint(IList<double> xa, IList<Complex> ya, double x)
        {
            int n = xa.Count;

            if (n == 0)
            {
                throw new ArgumentException("Length cannot be 0");
            }

            if (x < xa[0] || x > xa[n - 1])
            {
                throw new ArgumentException("Wrong x: " + x);
            }

            int high;
            int low = 0;
            high = n - 1;

            #region Find index
            while (high - low > 1)
            {
                var mid = (high + low) >> 1;
                if (xa[mid] > x)
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }
            }
            #endregion

            return (ya[high] - ya[low]) / (xa[high] - xa[low]) * (x - xa[low]) + ya[low];
        }


        /// <summary>
        /// Private work class method for default system interpolation 
        /// </summary>
        /// <param name="xa">X vector</param>
        /// <param name="ya">Y vector</param>
        /// <param name="x">X value where to get interpolated value</param>
        /// <returns>Liner splint </returns>
        private static Tuple<Complex, Complex> LinearSplint(IList<double> xa, IList<Tuple<Complex, Complex>> ya, double x)
        {
            int n = xa.Count;

            if (n == 0)
            {
                throw new ArgumentException("Length cannot be 0");
            }

            if (x < xa[0] || x > xa[n - 1])
            {
                throw new ArgumentException("Wrong x: " + x);
            }

            int high;
            int low = 0;
            high = n - 1;

            #region Find index
            while (high - low > 1)
            {
                var mid = (high + low) >> 1;
                if (xa[mid] > x)
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }
            }
            #endregion
            double dxdivdy = xa[high] - xa[low];
            double dxdivx = x - xa[low];

            var y1 = ya[low];
            var y2 = ya[high];
            var item1divdx = (y2.Item1 - y1.Item1) / dxdivdy;
            var item2divdx = (y2.Item2 - y1.Item2) / dxdivdy;
            return new Tuple<Complex, Complex>(item1divdx * dxdivx + y1.Item1, item2divdx * dxdivx + y1.Item2);
        }


        /// <summary>
        /// Private work class method for default system interpolation 
        /// </summary>
        /// <param name="ya">Y vector</param>
        /// <param name="index">Double index</param>
        /// <returns>Liner splint </returns>
        private static double LinearSplint(IList<double> ya, double index)
        {
            int n = ya.Count;

            if (n == 0)
            {
                throw new ArgumentException("Length cannot be 0");
            }

            if ((index) < 0 || index > n - 1)
            {
                throw new ArgumentException("Index is wrong: " + index);
            }

            int high;
            int low = 0;
            high = n - 1;

            #region Find index
            while (high - low > 1)
            {
                var mid = (high + low) >> 1;
                // The search runs over integer positions, so it ends with high = low + 1 around
                // the index.
                if (mid > index)
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }
            }
            #endregion

            return (ya[high] - ya[low]) / (high - low) * (index - low) + ya[low];
        }

        /// <summary>
        /// Private work class method for default system interpolation 
        /// </summary>
        /// <param name="ya">Y vector</param>
        /// <param name="index">Double index</param>
        /// <returns>Liner splint </returns>
        private static Complex LinearSplint(IList<Complex> ya, double index)
        {
            int n = ya.Count;

            if (index < 0 || index > n - 1)
            {
                throw new ArgumentException("Index is wrong: " + index);
            }

            int high;
            int low = 0;
            high = n - 1;

            #region Find index
            while (high - low > 1)
            {
                var mid = (high + low) >> 1;
                if (mid > index)
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }
            }
            #endregion

            return (ya[high] - ya[low]) / (high - low) * (index - low) + ya[low];
        }
    }

}

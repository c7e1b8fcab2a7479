/*
 * Returns the root of the mean of Functions.Square(f(x) − y) over paired samples, which stop at
 * the shorter of x and y.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorsaVel.NumLib.Fitting
{
    public static class ChiSquare
    {
        public static double ChiNormalized(Func<double, double> f, IEnumerable<double> x, IEnumerable<double> y)
        {
            double res = 0;
            int count = 0;
            foreach (var xx in x.Zip(y, (d, d1) => new {x = d, y = d1}))
            {
                res += Functions.Square(f(xx.x) - xx.y);
                count++;
            }

            return Math.Sqrt(res / count);
        }
    }
}

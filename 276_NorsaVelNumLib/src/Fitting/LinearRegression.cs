/*
 * Least-squares line fitting over paired samples, cut to the shorter sequence. Fit returns slope
 * and intercept; FitSlope fits a line through the origin; FitSlopeOffset first shifts the data so
 * the line passes through (xoffset, yoffset).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
namespace NorsaVel.NumLib.Fitting
{
    public static class LinearRegression
    {
        public static Tuple<double, double> Fit(IEnumerable<double> x, IEnumerable<double> y)
        {
            int n = 0;
            double avgx = 0, avgy = 0, avgxx = 0, avgxy = 0;

            foreach (var item in x.Zip(y, (d, d1) => new { x = d, y = d1 }))
            {
                avgx += item.x;
                avgxx += item.x * item.x;
                avgxy += item.x * item.y;
                avgy += item.y;
                n++;
            }

            avgx /= n;
            avgy /= n;
            avgxx /= n;
            avgxy /= n;

            // The slope is the covariance of x and y over the variance of x, taken from the
            // running means. Example x = 0,1,2, y = 1,3,5: means 1 and 3, mean xx 5/3, mean xy
            // 13/3, so m = (4/3)/(2/3) = 2 and b = 3 − 2 = 1.
            double m = (avgxy - avgx * avgy) / (avgxx - avgx * avgx);
            double b = avgy - m * avgx;
            return new Tuple<double, double>(m, b);
        }

        public static double FitSlopeOffset(IEnumerable<double> x, IEnumerable<double> y, double xoffset = default(double), double yoffset = default(double))
        {
            return FitSlope(x.Select(d => d - xoffset), y.Select(d => d - yoffset));
        }

        public static double FitSlope(IEnumerable<double> x, IEnumerable<double> y)
        {
            int n = 0;
            double avgxx = 0, avgxy = 0;

            foreach (var item in x.Zip(y, (d, d1) => new { x = d, y = d1 }))
            {
                avgxx += item.x * item.x;
                avgxy += item.x * item.y;
                n++;
            }

            avgxx /= n;
            avgxy /= n;

            // The n divisions cancel, so the slope is Σxy/Σxx. Example x = 1,2, y = 2,4 gives 10/5
            // = 2.
            return avgxy / avgxx;
        }
    }
}

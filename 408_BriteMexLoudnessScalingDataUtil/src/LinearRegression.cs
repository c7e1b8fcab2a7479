using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace BriteMex.LoudnessScaling.DataUtil
{
    /// <summary>
    /// Least Squares Method (LSM) to fit a straight line
    /// </summary>
    public static class LinearRegression
    {
        /// <summary>
        /// Least Squares Method (LSM) to fit a straight line through the points of a collection of the ines
        /// </summary>
        /// <param name="points">linear line points</param>
        /// <param name="floor">Which points should be considered in the fit</param>
        /// <param name="ceil">Which points should be considered in the fit</param>
        /// <returns></returns>
        public static Tuple<double,double> Fit(IEnumerable<Point> points, double floor, double ceil)
        {
            // Keeps only points strictly inside (floor, ceil). It falls back to all points when
            // fewer than two remain, so saturated points are used only when unavoidable.
            var newPoints = points.Where(p => p.Y > floor && p.Y < ceil);
            if (newPoints.Count() < 2 && points.Count() >= 2)
                return Fit(points);
            else
                return Fit(newPoints);
        }


        public static Tuple<double, double> Fit(IEnumerable<Point> points)
        {
            // The sequence is enumerated twice, once to count and once to sum, so lazy queries run
            // twice.
            int dim = points.Count();
            if (dim < 2)
                throw new ArgumentException($"LinearRegression.Fit: Need a least two pints to Fit (got {dim})");

            double Ex = 0, Ey = 0, Ex2 = 0, Exy = 0;

            foreach (Point p in points)
            {
                Ex += p.X;
                Ex2 += p.X * p.X;
                Exy += p.X * p.Y;
                Ey += p.Y;
            }

            Ex /= dim;
            Ey /= dim;
            Ex2 /= dim;
            Exy /= dim;

            // Returns slope and intercept from mean products. The slope is NaN or infinite when
            // every X is equal.
            var m = (Exy - Ex * Ey) / (Ex2 - Ex * Ex);
            var b = Ey - m * Ex;

            return new Tuple<double, double>(m, b);
        }

        /// <summary>
        /// Calculates a slope of a line passing through the given points offset by the given y offset
        /// </summary>
        /// <param name="points">A list of points to calculate the slope with</param>
        /// <param name="xoffset">the requested xoffset</param>
        /// <param name="yoffset">the requested yoffset</param>
        /// <returns>The slope of the line passing between the points</returns>
        public static double FitSlope(IEnumerable<Point> points, double xoffset, double yoffset)
        {
            // Least-squares slope of a line forced through (xoffset, yoffset). There is no
            // intercept term.
            int dim = points.Count();
            if (dim < 2)
                throw new ArgumentException($"LinearRegression.Fit: Need a least two pints to Fit (got {dim})");

            double Ex2 = 0, Exy = 0;

            foreach (Point p in points)
            {
                var x = p.X - xoffset;
                var y = p.Y - yoffset;
                Ex2 += x * x;
                Exy += x * y;
            }

            Ex2 /= dim;
            Exy /= dim;

            // Divides by zero when every X equals xoffset.
            return Exy/Ex2;
        }

        /// <summary>
        /// Calculates a slope of a line passing through the given points offset by the given y offset
        /// </summary>
        /// <param name="yoffset">the requested yoffset</param>
        /// <param name="points">A list of points to calculate the slope with</param>
        /// <param name="xoffset">the requested xoffset</param>
        /// <param name="floor">Which points should be considered in the fit</param>
        /// <param name="ceil">Which points should be considered in the fit</param>
        /// <returns>The slope of the line passing between the points</returns>
        public static double FitSlope(IEnumerable<Point> points, double yoffset, double xoffset, double floor, double ceil)
        {
            var newPoints = points.Where(p => p.Y > floor && p.Y < ceil);
            if (newPoints.Count() < 2 && points.Count() >= 2)
                return FitSlope(points, xoffset, yoffset);
            else
                return FitSlope(newPoints, xoffset, yoffset);

        }


        /// <summary>
        /// Least Squares Method (LSM) to fit a straight line
        /// </summary>
        /// <param name="xs">The x values of the points</param>
        /// <param name="ys">The y values of the points</param>
        /// <returns>A tuple containing the slope and the intercept</returns>
        public static Tuple<double, double> Fit(IEnumerable<double> xs, IEnumerable<double> ys)
        {
            int dimX = xs.Count();
            int dimY = ys.Count();
            // Only the counts are checked. X values are copied first so that ys can be paired with
            // them by index.
            if (dimX != dimY)
                throw new ArgumentException($"LinearRegression.Fit: Lists must have same length ({dimX} vs. {dimY})");

            var x = new double[dimX];
            int ide = 0;
            foreach (double xe in xs)
            {
                x[ide++] = xe;
            }

            var pts = new List<Point>(dimX);
            ide = 0;
            foreach (var ye in ys)
            {
                pts.Add(new Point(x[ide++],ye));
            }

            return Fit(pts);
        }

        /// <summary>
        /// Returns the point between two lines
        /// </summary>
        /// <param name="line1">Line through first and second points, item1 is slope, item2 is offset</param>
        /// <param name="line2">Line through third and fourth points, item1 is slope, item2 is offset</param>
        /// <returns></returns>
        public static Point GetCrossingPoint(Tuple<double,double> line1, Tuple<double, double> line2)
        {
            // Infinite or NaN when the slopes are equal, that is, for parallel lines.
            var x = (line2.Item2 - line1.Item2) / (line1.Item1 - line2.Item1);
            var y = line1.Item1 * x + line1.Item2;

            return new Point(x, y);
        }

        /// <summary>
        /// Inverse calculation of line
        /// </summary>
        /// <param name="line">Item1 is slope, Item2 is offset for y = mx + b - the y is assumed to be the dependent variable</param>
        /// <param name="y">The Y value for a point</param>
        /// <returns></returns>
        public static double GetXFromY(Tuple<double,double> line, double y)
        {
            // Infinite or NaN when the slope is zero.
            return (y - line.Item2) / line.Item1;
        }

        /// <summary>
        /// Function calculation along the line 
        /// </summary>
        /// <param name="line">Item1 is slope, Item2 is offset for y = mx + b - the y is assumed to be the dependent variable</param>
        /// <param name="x">The independent variable for the value on the line</param>
        /// <returns>The point at a x value on the input line</returns>
        public static Point GetPoint(Tuple<double, double> line, double x)
        {
            var y = line.Item1 * x + line.Item2;
            return new Point(x,y);
        }


        /// <summary>
        /// Value on the line at the given x
        /// </summary>
        /// <param name="line">Item1 is slope, Item2 is offset for y = mx + b - the y is assumed to be the dependent variable</param>
        /// <param name="x">The independent variable for the value on the line</param>
        /// <returns>the y value on the input line</returns>
        public static double GetValue(Tuple<double, double> line, double x)
        {
            return line.Item1 * x + line.Item2;
        }

    }
}

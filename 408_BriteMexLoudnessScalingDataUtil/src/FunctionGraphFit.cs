using BriteMex.Diagnostics;
using BriteMex.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace BriteMex.LoudnessScaling.DataUtil
{
    /// <summary>
    /// Fit of the loudness data function
    /// </summary>
     public class FunctionGraphFit 
    {
        #region -- parameters --

        /// <summary>
        /// Parameters to the graph fit
        /// </summary>
        private class Parameters
        {
            /// <summary>
            /// Lower slope
            /// </summary>
            public double m_lo;

            /// <summary>
            /// Higher slope
            /// </summary>
            public double m_hi;

            /// <summary>
            /// Where the 25% cross over dot is
            /// </summary>
            public double x_c;

            /// <summary>
            /// Where F crosses 15%
            /// </summary>
            public double x_15;

            /// <summary>
            /// Where F crosses 35%
            /// </summary>
            public double x_35;

            /// <summary>
            /// Fill in x_15 and x_35 with default values based on m_lo, m_hi, and x_c
            /// </summary>
            public void Update_x_15_35()
            {
                // Places the 15% and 35% points 10 %HL either side of the 25% cross-over on the
                // two lines. Example: m_lo 0.5, x_c 40 gives x_15 = 20; m_hi 1.0 gives x_35 = 50.
                x_15 = -10.0/m_lo + x_c;
                x_35 = 10.0/m_hi + x_c;
            }

            /// <summary>
            /// Initialize parameters with the same values as another Parameters set
            /// </summary>
            /// <param name="src"></param>
            public void Initialize(Parameters src)
            {
                m_lo = src.m_lo;
                m_hi = src.m_hi;
                x_c = src.x_c;
                x_15 = src.x_15;
                x_35 = src.x_35;
            }
        }

        /// <summary>
        /// Reassigned by the two-point path in the constructor, so it cannot stay
        /// readonly-initialised; elsewhere it is only updated in place.
        /// </summary>
        private readonly Parameters parameters = new Parameters();

        /// <summary>
        /// Lower slope, in %HL per %dBSL
        /// </summary>
        public double m_lo
        {
            get { return parameters.m_lo; }
        }

        /// <summary>
        /// Higher slope, in %HL per %dBSL
        /// </summary>
        public double m_hi
        {
            get { return parameters.m_hi; }
        }

        /// <summary>
        /// Loudness Cut dBSL, where the 25% %HL dot appears
        /// </summary>
        public double L_cut
        {
            get { return parameters.x_c; }
        }

        /// <summary>
        /// dBSL where the 15% %HL dot appears
        /// </summary>
        public double L_15
        {
            get { return parameters.x_15; }
        }

        /// <summary>
        /// dBSL where the 25% %HL dot appears
        /// </summary>
        public double L_25
        {
            // Not stored like L_15 and L_35; it goes through FInverse(25), which falls in the
            // Bezier section.
            get { return FInverse(25.0); }
        }

        /// <summary>
        /// dBSL where the 35% %HL dot appears
        /// </summary>
        public double L_35
        {
            get { return parameters.x_35; }
        }

        /// <summary>
        /// Chi2 of the fit
        /// </summary>
        public double Chi2 { get; private set; }
        #endregion

        /// <summary>
        /// Seven points on the fit graph
        /// </summary>
        public Point[] SevenPoints { get; private set; }

        /// <summary>
        /// Function at L, with maximum of 50%
        /// </summary>
        /// <param name="x">Equipment dBSL</param>
        /// <param name="v">Function parameters</param>
        /// <returns></returns>
        private static double FLinear(double x, Parameters v)
        {
            // Two lines meeting at (x_c, 25%), clamped to [0, 50]. Example: m_lo 0.5, x_c 40, x 20
            // gives 25 + 0.5 * -20 = 15.
            var f = (x < v.x_c) ? (25 + v.m_lo * (x - v.x_c)) : (25 + v.m_hi * (x - v.x_c));
            if(f < 0)
            {
                f = 0;
            }
            if(f > 50)
            {
                f = 50;
            }
            return f;
        }

        /// <summary>
        /// Function calculation
        /// </summary>
        /// <param name="x"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private static double F(double x, Parameters v)
        {

            // Bezier only strictly between x_15 and x_35; outside that range it is the clamped
            // piecewise line, so the curve joins the lines at 15% and 35%.
            return x <= v.x_15 || x >= v.x_35 ? FLinear(x, v) : Bez(x, v);
        }

        private static double Bez(double x, Parameters v)
        {
            // solve the bezier between the 15% and 35% points
            var p0 = v.x_15;
            // The quadratic Bezier is parameterised so y = 15 + 20t, running from 15% at t = 0 to
            // 35% at t = 1.
            var p1 = 25-10;
            var p2 = 2*v.x_c - 2*v.x_15;
            var p3 = 20.0;
            // a is the second difference of the x control points x_15, x_c, x_35. It is zero when
            // x_c is the midpoint, and then the curve is a straight line.
            var a = v.x_15 - 2.0 * v.x_c + v.x_35;
            // Same 1e-10 tolerance as in BezInverse, so nearly collinear control points take the
            // linear branch.
            if(!a.AreApproxEqual(0,1e-10))
            {
                // quadratic case
                var root = Math.Sqrt((x - p0) / a + p2 * p2 / (4.0 * a * a));
                var t = -p2 / (2.0 * a) + Math.Sign(a) * root;
                return p1 + p3 * t;
            }
            else
            {
                // linear case
                return FLinear(x, v);
            }
        }

        /// <summary>
        /// Similar to the bezier case
        /// </summary>
        /// <param name="y"></param>
        /// <param name="v"></param>
        /// <returns></returns>
        private static double BezInverse(double y, Parameters v)
        {
            // solve the bezier between the 15% and 35% points
            var p0 = v.x_15;
            var p1 = 25 - 10;
            var p2 = 2 * v.x_c - 2 * v.x_15;
            var p3 = 20.0;
            var a = v.x_15 - 2.0 * v.x_c + v.x_35;
            // Tolerance keeps the division by a below from blowing up when the control points are
            // almost collinear.
            if (!a.AreApproxEqual(0,1e-10))
            {
                var root = (y - p1) / p3;
                var t = -p2 / (2.0 * a) - root;
                // Undoes the square-root step in Bez: t is recovered from y, then x is rebuilt
                // from the quadratic in t.
                return (t * t - p2 * p2 / (4.0 * a * a)) * a + p0;
            }
            else
            {
                // linear case
                return FLinearInverse(y, v);
            }
        }

        /// <summary>
        /// Calculates the sum of sqauared vertical differences between the data points and the function graph,
        /// at the calculated points in the graph
        /// </summary>
        /// <param name="points">Fitting points</param>
        /// <param name="v">Parameters of the fit</param>
        /// <returns></returns>
        private static double CalculateChi2(IEnumerable<Point> points, Parameters v)
        {
            // Unweighted sum of squared residuals in %HL. Every point counts equally, including
            // clamped 0% and 50% points.
            double chi2 = 0;
            foreach (var p in points)
            {
                var z = p.Y - F(p.X, v);
                chi2 += z * z;
            }

            return chi2;
        }
         
        /// <summary>
        /// Tries combinations of parameters to minimize Chi2
        /// </summary>
        /// <param name="nSteps">Number of steps to try</param>
        /// <param name="points">Data points</param>
        /// <param name="pmin">Minimum values</param>
        /// <param name="pmax">Maximum values</param>
        /// <param name="lock_m_lo_hi"></param>
        /// <param name="floorLevel"></param>
        /// <param name="ceilLevel"></param>
        /// <returns></returns>
        private void GetBest(int nSteps, IEnumerable<Point> points, Parameters pmin, Parameters pmax, bool lock_m_lo_hi, double? floorLevel, double? ceilLevel)
        {
            // Grid spacing per parameter; nSteps + 1 values per axis, including both ends.
            var delta_m_lo = (pmax.m_lo - pmin.m_lo) / nSteps;
            var delta_m_hi = (pmax.m_hi - pmin.m_hi) / nSteps;
            var delta_x_c = (pmax.x_c - pmin.x_c) / nSteps;

            // Stays at MaxValue if no grid point passes the ordering check, and then parameters
            // keep their previous values.
            var min = double.MaxValue;

            var vs = new Parameters();

            if (lock_m_lo_hi)
            {
                // lock_m_lo_hi is true when there are no high or no low HL points
                vs.m_lo = pmin.m_lo;
                for (int i=0; i<=nSteps; ++i)
                {
                    // Forced straight line: both slopes are stepped together, so only m_lo and x_c
                    // are searched.
                    vs.m_hi = vs.m_lo;
                    vs.x_c = pmin.x_c;
                    for (int k=0; k<=nSteps; ++k)
                    {               
                        vs.Update_x_15_35();

                        // Requires x_15 < x_c < x_35, which rules out non-positive slopes that
                        // would invert the Bezier section.
                        if (vs.x_c > vs.x_15 && vs.x_35 > vs.x_c)
                        {
                            var chi2 = CalculateChi2(points, vs);

                            if (chi2 < min)
                            {
                                parameters.Initialize(vs);
                                min = chi2;
                            }
                        }

                        vs.x_c += delta_x_c;
                    }
                    vs.m_lo += delta_m_lo;
                }
            }
            else if (ceilLevel != null)
            {
                // ceilLevel is only non-null when all points above 25% have a dBHL of 50% or more
                vs.x_c = pmin.x_c;
                for (int i=0; i<=nSteps; ++i)
                {
                    vs.m_lo = pmin.m_lo;
                    for (int k=0; k<=nSteps; ++k)
                    {
                        // 25% = m_hi * (ceilLevel - x_c)
                        vs.m_hi = 25.0 / (ceilLevel.Value - vs.x_c);
                        vs.Update_x_15_35();

                        if (vs.x_c > vs.x_15 && vs.x_35 > vs.x_c)
                        {
                            var chi2 = CalculateChi2(points, vs);

                            if (chi2 < min)
                            {
                                parameters.Initialize(vs);
                                min = chi2;
                            }
                        }

                        vs.m_lo += delta_m_lo;
                    }
                    vs.x_c += delta_x_c;
                }
                
            }
            else if (floorLevel != null)
            {
                // floorLevel is only non-null when all points below 25% have a dBHL of 0% or less
                vs.x_c = pmin.x_c;
                for (int j=0; j<=nSteps; ++j)
                {
                    // m_lo is derived so the lower line reaches 0% exactly at floorLevel. It is
                    // recomputed only when x_c changes.
                    vs.m_lo = 25.0 / (vs.x_c - floorLevel.Value);
                    vs.m_hi = pmin.m_hi;
                    for (int k=0; k<=nSteps; ++k)
                    {
                        vs.Update_x_15_35();
                        
                        if (vs.x_c > vs.x_15 && vs.x_35 > vs.x_c)
                        {
                            var chi2 = CalculateChi2(points, vs);

                            if(chi2 < min)
                            {
                                parameters.Initialize(vs);
                                min = chi2;
                            }
                        }

                        vs.m_hi += delta_m_hi;
                    }
                    vs.x_c += delta_x_c;
                }
            }
            else
            {
                // The normal case
                vs.x_c = pmin.x_c;
                for (int i=0; i<=nSteps; ++i)
                {
                    vs.m_lo = pmin.m_lo;
                    for (int j=0; j<=nSteps; ++j)
                    {
                        vs.m_hi = pmin.m_hi;
                        for (int k=0; k<=nSteps; ++k)
                        {
                            vs.Update_x_15_35();

                            if (vs.x_c > vs.x_15 && vs.x_35 > vs.x_c)
                            {
                                var chi2 = CalculateChi2(points, vs);

                                if (chi2 < min)
                                {
                                    parameters.Initialize(vs);
                                    min = chi2;
                                }
                            }

                            vs.m_hi += delta_m_hi;
                        }
                        vs.m_lo += delta_m_lo;
                    }
                    vs.x_c += delta_x_c;
                }
            }
            // Minimum squared error over the last grid; the constructor compares it with the plain
            // line fit.
            Chi2 = min;
        }

        /// <summary>
        /// Specialized calculation if we have only two points 
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        private static Parameters FitTwoPoints(IEnumerable<Point> points)
        {
            var v = new Parameters();
            var fit = LinearRegression.Fit(points);

            // forced to be linear fit
            v.m_lo = fit.Item1;
            v.m_hi = fit.Item1;
            // x where the regression line reaches 25%. A zero slope would give infinity, but
            // ArePointsValid rejects zero and negative slopes.
            v.x_c = (25.0 - fit.Item2) / fit.Item1;
            v.Update_x_15_35();

            return v;
        }

        public static bool ArePointsValid(IEnumerable<Point> points)
        {
            if(points == null)
            {
                return false;
            }

            var list = points.ToList();

            // Need to have 2+ points with a slope
            Point? firstPoint = null;
            var foundLegalPoints = false;
            foreach(var point in list)
            {
                if(firstPoint == null)
                {
                    firstPoint = point;
                }
                else
                {
                    // Needs a second point that differs from the first in both X and Y; it
                    // compares only against the first point.
                    if(firstPoint.Value.X != point.X && firstPoint.Value.Y != point.Y)
                    {
                        foundLegalPoints = true;
                        break;
                    }
                }
            }

            if(!foundLegalPoints)
            {
                return false;
            }

            // Rejects data whose regression slope is zero or negative, because loudness must rise
            // with level.
            var fit = LinearRegression.Fit(list);
            var firstPointIsPort = fit.Item1 > 0;
          
            return firstPointIsPort;
        }

        /// <summary>
        /// The only function we need
        /// </summary>
        /// <param name="points">collection with at least two points</param>
        /// <exception cref="ArgumentException">Too few points</exception>
        public FunctionGraphFit(IEnumerable<Point> points)
        {
            // ReSharper disable once PossibleMultipleEnumeration
            var pointList = points.ToList();
            // The message mentions too few points, but this also fires on null input, on points
            // without distinct X and Y, and on a non-positive slope.
            if(!ArePointsValid(pointList))
            {
                throw new ArgumentException($"FunctionGraphFit failed - need at least two points");
            }
            
            int npoints = 0;
            int lowHlCount = 0;
            int dot25Count = 0;
            int highHlCount = 0;
            int nMax = 0;
            int nMin = 0;

            foreach (var p in pointList)
            {
                if (p.Y < 25)
                {
                    lowHlCount += 1;
                }
                else if (p.Y == 25)
                {
                    dot25Count += 1;
                }
                else if (p.Y > 25)
                {
                    highHlCount += 1;
                }

                // Counts saturated points at 50% or more, and at 0% or less, separately from the
                // 25% split. A point at exactly 25% counts in neither side.
                if (p.Y >= 50)
                {
                    nMax += 1;
                }
                else if (p.Y <= 0)
                {
                    nMin += 1;
                }

                npoints += 1;
            }

            // 1. If no high or no low level dots - we must use a straight line

            var forceLinearFit = highHlCount == 0 || lowHlCount == 0;
            // Logging only; the flag itself is passed on to GetBest.
            if(forceLinearFit)
            {
                OdsTrace.Instance.WriteVerbose($"FunctionGraphFit - forcing a straight line: nlow = {lowHlCount} nhigh = {highHlCount}");
            }

            // 2. If all high data is saturated, we have to handle this

            var ceilLevel = nMax == highHlCount && nMax > 0 ? pointList.Where(p => p.Y >= 50).Select(p => p.X).Min() : (double?)null;

            if(ceilLevel != null)
            {
                OdsTrace.Instance.WriteVerbose($"FunctionGraphFit - ceilLevel = {ceilLevel.Value}");
            }

             // 3. If all low data is saturated, we have to handle this

            var floorLevel = nMin == lowHlCount && nMin > 0 ? pointList.Where(p => p.Y <= 0).Select(p => p.X).Max() : (double?)null;

            if(floorLevel != null)
            {
                OdsTrace.Instance.WriteVerbose($"FunctionGraphFit - floorLevel = {floorLevel.Value}");
            }

            // 4. In the normal case - we calculate 

            if (npoints == 2)
            {
                OdsTrace.Instance.WriteVerbose($"FunctionGraphFit - fitting two points - straight line");
                // Exact line through both points, so the grid search and Chi2 are skipped.
                parameters = FitTwoPoints(pointList);
                Chi2 = 0;
            }
            else
            {
                var sw = Stopwatch.StartNew();

                // Coarse search box in %HL per dB and dB. Each pass uses a 21-point grid per axis.
                var pmin = new Parameters {m_lo = 0.1, m_hi = 0.1, x_c = 10};
                var pmax = new Parameters {m_lo = 0.6, m_hi = 3.0, x_c = 120};

                // calculate best in a 21^3 grid
                GetBest(20, pointList, pmin, pmax, forceLinearFit, floorLevel, ceilLevel);

                // refine grids
                pmin.Initialize(parameters);
                // Second pass uses a window of ±0.1 slope and ±10 dB around the coarse best, with
                // step 0.01 and 1 dB.
                pmax.Initialize(parameters);
                pmin.m_lo -= 0.1;
                pmax.m_lo += 0.1;
                pmin.m_hi -= 0.1;
                pmax.m_hi += 0.1;
                pmin.x_c -= 10;
                pmax.x_c += 10;
            
                GetBest(20, pointList, pmin, pmax, forceLinearFit, floorLevel, ceilLevel);

                // refine grids
                pmin.Initialize(parameters);
                // Third pass uses ±0.01 and ±1 dB, giving steps of 0.001 and 0.1 dB.
                pmax.Initialize(parameters);
                pmin.m_lo -= 0.01;
                pmax.m_lo += 0.01;
                pmin.m_hi -= 0.01;
                pmax.m_hi += 0.01;
                pmin.x_c -= 1;
                pmax.x_c += 1;

                GetBest(20, pointList, pmin, pmax, forceLinearFit, floorLevel, ceilLevel);
                var linearRegression = LinearRegression.Fit(pointList);
                var linearChi2 = 0.0;
                
                foreach (var p in pointList)
                {
                    var z = LinearRegression.GetValue(linearRegression, p.X) - p.Y;
                    linearChi2 += z * z;
                }

                OdsTrace.Instance.WriteVerbose($"FunctionGraphFit: LinearChi2 = {linearChi2} vs. Chi2 = {Chi2}");

                // Prefers the single regression line when it is within 1% of the curve's error.
                // Chi2 keeps the curve's value, not linearChi2.
                if (linearChi2 <= Chi2 * 1.01)
                {
                    // Linear fit is just as good as the calculated fit
                    OdsTrace.Instance.WriteVerbose($"FunctionGraphFit: Using Linear fit");

                    parameters.m_lo = linearRegression.Item1;
                    parameters.m_hi = linearRegression.Item1;
                    parameters.x_c = (25.0 - linearRegression.Item2) / linearRegression.Item1;
                    parameters.Update_x_15_35();
                }

                sw.Stop();

                OdsTrace.Instance.WriteVerbose($"FunctionGraphFit: Chi2 = {Chi2} m_lo = {m_lo} m_hi = {m_hi} L_cut = {L_cut} (Took [ms]: {sw.ElapsedMilliseconds})");

            }

            // Fixed set of display points: the range ends at -20 and 120 dB, plus the 0, 15, 25,
            // 35 and 50% crossings.
            SevenPoints = new Point[7];
            SevenPoints[0] = new Point(-20, F(-20));
            // FInverse is not clamped, so these X values can lie outside -20..120.
            SevenPoints[1] = new Point(FInverse(0), 0);
            SevenPoints[2] = new Point(L_15, 15);
            SevenPoints[3] = new Point(L_cut, 25);
            SevenPoints[4] = new Point(L_35, 35);
            SevenPoints[5] = new Point(FInverse(50), 50);
            SevenPoints[6] = new Point(120, F(120));

        }


        /// <summary>
        /// Closed form calculation of the linear function
        /// </summary>
        /// <param name="L">dBSL Equipment</param>
        /// <returns>Loudness estimate in %HL</returns>
        public double FLinear(double L)
        {
            return FLinear(L, parameters);
        }

        /// <summary>
        /// The loudness estimate based on the closed form function, ensuring that the estimate is always in the range [0,50]
        /// </summary>
        /// <param name="L">Equipment dBSL</param>
        /// <returns>Loudness estimate in %HL</returns>
        public double F(double L)
        {
            return F(L, parameters);
        }

        private static double FLinearInverse(double y, Parameters v)
        {
            // 25% itself maps to x_c on either line; the lower slope is used up to and including
            // 25%.
            if (y <= 25)
            {
                return (y - 25.0) / v.m_lo + v.x_c;
            }
            return (y - 25.0) / v.m_hi + v.x_c;
        }
        /// <summary>
        /// Calculate the dBSL at which the estimate is the parameter
        /// </summary>
        /// <param name="cu">In the range of [0,50]</param>
        /// <returns>Estimated dBSL in the F(pBSL)=%HL equation</returns>
        public double FInverse(double cu)
        {
            // Matches F: linear at or outside 15% and 35%, Bezier strictly between. Values outside
            // 0..50 are extrapolated along the lines.
            return cu <= 15 || cu >= 35 ? FLinearInverse(cu, parameters) : BezInverse(cu, parameters);
        }
    }
}

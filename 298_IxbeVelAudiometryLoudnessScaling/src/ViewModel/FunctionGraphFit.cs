/*
 * Fits a loudness-scaling curve to measured (level, scale value) points and answers forward and
 * inverse lookups on it. The curve is two straight lines of slopes m_lo and m_hi that meet at
 * value 25 at level x_c and are clamped to 0..50. Between values 15 and 35 the corner is replaced
 * by a quadratic Bezier whose control point sits at the knee. The constructor validates and
 * classifies the points, then either solves two points exactly or runs three ever finer grid
 * searches through GetBest, which scores each candidate with CalculateChi2, and finally prefers a
 * single regression line when it fits about as well. All lookups and SevenPoints read the one
 * Parameters instance the fit leaves behind, and LinearRegression supplies the least-squares
 * helpers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;


namespace IxbeVel.Audiometry.LoudnessScalingPresentation.ViewModel
{
    public class FunctionGraphFit
    {
        /// <summary>
        /// The slope properties read the fitted parameters directly; L_cut is the knee level where
        /// both lines reach 25, and L_15 and L_35 are the levels where the lower line reaches 15
        /// and the upper line reaches 35.
        /// </summary>
        public double m_lo { get { return parameters.m_lo; } }
        public double m_hi { get { return parameters.m_hi; } }
        public double L_cut { get { return parameters.x_c; } }
        public double L_15 { get { return parameters.x_15; } }
        /// <summary>
        /// Unlike L_cut, this goes through FInverse and so through the Bezier inverse, which gives
        /// (x_15 + 2·x_c + x_35)/4; with x_15 40, x_c 60 and x_35 70 it is 57.5, not 60.
        /// </summary>
        public double L_25 { get { return FInverse( 25.0 ); } }
        public double L_35 { get { return parameters.x_35; } }
        /// <summary>
        /// Sum of squared residuals from the grid search; set to 0 for exactly two points, and kept
        /// at the grid value when the constructor switches to the straight regression line.
        /// </summary>
        public double Chi2 { get; private set; }

        /// <summary>
        /// Filled at the end of the constructor: the curve at level -20, the levels where it
        /// reaches 0, 15, 25, 35 and 50, and the curve at level 120.
        /// </summary>
        public Point[] SevenPoints { get; private set; }

        // Parameters of the piecewise linear function:
        private readonly Parameters parameters = new Parameters();

        /// <summary>
        /// Both lines pass through (x_c, 25): m_lo applies left of the knee and m_hi at or right of
        /// it, and the result is clamped to 0..50. With x_c 60 and m_lo 0.5, level 40 gives 15 and
        /// level 0 gives -5, which is clamped to 0.
        /// </summary>
        static double FLinear( double x, Parameters v )
        {
            double y;
            if ( x < v.x_c )
            {
                y = 25.0 + v.m_lo * ( x - v.x_c );
            }
            else
            {
                y = 25.0 + v.m_hi * ( x - v.x_c );
            }
            return Math.Min( Math.Max( 0.0, y ), 50.0 );
        }

        /// <summary>
        /// The Bezier is used only strictly between x_15 and x_35; outside that range the clamped
        /// lines apply, and they meet the Bezier ends because x_15 and x_35 are where the lines
        /// reach 15 and 35.
        /// </summary>
        static double F( double x, Parameters v )
        {
            if ( x >= v.x_35 || x <= v.x_15 )
            {
                return FLinear( x, v );
            }
            else
            {
                return Bez( x, v );
            }
        }

        /// <summary>
        /// Solves x(t) = x_15 + b·t + a·t², a quadratic Bezier with its control point at x_c, for t
        /// in 0..1 and maps t linearly onto 15..35. Because the control value 25 is the midpoint, y
        /// is linear in t. Example with x_15 40, x_c 60, x_35 70: a is -10 and b is 40; level 40
        /// gives r 2 and t 0 (value 15), and level 70 gives r 1 and t 1 (value 35).
        /// </summary>
        private static double Bez( double x, Parameters v )
        {
            double x0 = v.x_15;
            double b = 2 * v.x_c - 2 * v.x_15;
            double step = 20;		//15 to 35

            double a = v.x_15 - 2 * v.x_c + v.x_35;

            // a is zero when x_c lies midway between x_15 and x_35; the curve is then straight,
            // and the root formula below would divide by zero.
            if ( a == 0 )
                return FLinear( x, v );

            double r = Math.Sqrt( ( x - x0 ) / a + ( b * b / ( 4 * a * a ) ) );

            // Math.Sign(a) picks the root that lands in 0..1 whichever way the curve bends.
            double t = ( -b / ( 2 * a ) ) + Math.Sign( a ) * r;
            return 15.0 + t * step;
        }

        /// <summary>
        /// Inverse of Bez: turns the value into t = (y - 15)/20 and rebuilds the level from the
        /// completed square, which expands back to x_15 + b·t + a·t². With the example above, value
        /// 35 gives t 1, r 1, s -3 and level -3·-10 + 40 = 70.
        /// </summary>
        private static double BezInverse( double y, Parameters v )
        {
            double x0 = v.x_15;
            double b = 2 * v.x_c - 2 * v.x_15;
            double step = 20;		//15 to 35
            double a = v.x_15 - 2 * v.x_c + v.x_35;

            // Treats |a| below 1e-10 as straight, a looser test than the exact comparison in Bez,
            // and then uses the two-line inverse.
            if ( AreApproxEqual( a, 0.0, 1e-10 ) )
                return FLinearInverse( y, v );

            double t = ( y - 15.0 ) / step;
            double r = ( -b / ( 2 * a ) ) - t;
            double s = r * r - b * b / ( 4 * a * a );
            return s * a + x0;
        }

        public static bool AreApproxEqual( double d1, double d2, double epsilon = 1e-10 )
        {
            // True only when the gap is strictly below epsilon.
            return Math.Abs( d1 - d2 ) < epsilon;
        }

        /// <summary>
        /// Scores a candidate as the sum of squared vertical distances between each point and F; an
        /// empty sequence scores 0.
        /// </summary>
        static double CalculateChi2( IEnumerable<Point> points, Parameters v )
        {
            double chi2 = 0.0;
            foreach ( Point p in points )
            {
                double d = p.Y - F( p.X, v );
                chi2 += d * d;
            }
            return chi2;
        }
		
        /// <param name='nSteps'>interval resolution</param>
		/// <param name='points'>The points of the graph</param>
		/// <param name='pmin'>Minimum parameters to look in for</param>
		/// <param name='pmax'>Maximum parameters to look in for</param>
        /// <param name='lock_m_lo_hi'> m_lo will be locked to pmin.m_lo and m_hi will be locked to pmin.m_hi</param>
        /// <param name='floorLevel'> if floorLevel has a value then pmin.m_lo is overruled using the floor level at 0</param>
        /// <param name='ceilLevel'> if ceilLevel has a value then pmin.m_hi is overruled using the ceil level at 50</param>
        private void GetBest( int nSteps, IEnumerable<Point> points, Parameters pmin, Parameters pmax, bool lock_m_lo_hi, double? floorLevel, double? ceilLevel )
        {
            // Grid-searches nSteps + 1 evenly spaced values per free parameter from pmin to pmax.
            // The lowest-scoring candidate is stored in the instance's parameters and its score in
            // Chi2. In the constructor's first round the steps are 0.025 for m_lo, 0.145 for m_hi
            // and 5.5 for x_c.
            double dmlo = ( pmax.m_lo - pmin.m_lo ) / nSteps;
            double dmhi = ( pmax.m_hi - pmin.m_hi ) / nSteps;
            double dnxC = ( pmax.x_c - pmin.x_c ) / nSteps;
            double best = Double.MaxValue;
            // One scratch instance is mutated through every loop, so the winner has to be copied
            // out with Initialize rather than kept by reference.
            Parameters v = new Parameters();
            // The branches exclude each other and are tried in this order: locked slopes, then
            // ceilLevel, then floorLevel, then all three parameters free. Here m_hi always equals
            // m_lo, so only m_lo and x_c vary, which is 441 candidates for 20 steps.
            if ( lock_m_lo_hi )
            {
                v.m_lo = pmin.m_lo;
                for ( int i = 0; i <= nSteps; i++, v.m_lo += dmlo )
                {
                    v.m_hi = v.m_lo;
                    v.x_c = pmin.x_c;
                    for ( int j = 0; j <= nSteps; j++, v.x_c += dnxC )
                    {
                        v.Update_x_15_35();
                        // x_c > x_15 holds only for a positive m_lo, and x_35 > x_c only for a
                        // positive m_hi, so this test rejects every candidate without two positive
                        // slopes.
                        if ( v.x_c > v.x_15 && v.x_35 > v.x_c )
                        {
                            double c2 = CalculateChi2( points, v );
                            // Strict less-than keeps the first candidate found when scores tie.
                            if ( c2 < best )
                            {
                                parameters.Initialize( v );
                                best = c2;
                            }
                        }
                    }
                }
            }
            else if ( ceilLevel != null )
            {
                v.x_c = pmin.x_c;
                for ( int j = 0; j <= nSteps; j++, v.x_c += dnxC )
                {
                    v.m_lo = pmin.m_lo;
                    for ( int k = 0; k <= nSteps; k++, v.m_lo += dmlo )
                    {
                        // m_hi is derived so that the upper line reaches 50 exactly at ceilLevel:
                        // 25 + m_hi·(ceilLevel - x_c) = 50. With ceilLevel 90 and x_c 65 it is
                        // 1.0; a knee at or past ceilLevel gives an infinite or negative slope,
                        // which the bracket test rejects.
                        v.m_hi = 25.0 / ( ( double )ceilLevel - v.x_c );
                        v.Update_x_15_35();
                        if ( v.x_c > v.x_15 && v.x_35 > v.x_c )
                        {
                            double c2 = CalculateChi2( points, v );
                            if ( c2 < best )
                            {
                                parameters.Initialize( v );
                                best = c2;
                            }
                        }
                    }
                }

            }
            else if ( floorLevel != null )
            {
                v.x_c = pmin.x_c;
                for ( int j = 0; j <= nSteps; j++, v.x_c += dnxC )
                {
                    // m_lo is derived so that the lower line reaches 0 exactly at floorLevel: 25 +
                    // m_lo·(floorLevel - x_c) = 0, so floorLevel 10 and x_c 60 give 0.5. Only m_hi
                    // and x_c are searched in this branch.
                    v.m_lo = 25.0 / ( v.x_c - ( double )floorLevel );
                    v.m_hi = pmin.m_hi;
                    for ( int k = 0; k <= nSteps; k++, v.m_hi += dmhi )
                    {
                        v.Update_x_15_35();
                        if ( v.x_c > v.x_15 && v.x_35 > v.x_c )
                        {
                            double c2 = CalculateChi2( points, v );
                            if ( c2 < best )
                            {
                                parameters.Initialize( v );
                                best = c2;
                            }
                        }
                    }
                }

            }
            else
            {
                // Unconstrained search: (nSteps + 1)³ candidates, which is 9261 for 20 steps.
                v.x_c = pmin.x_c;
                for ( int j = 0; j <= nSteps; j++, v.x_c += dnxC )
                {
                    v.m_lo = pmin.m_lo;
                    for ( int k = 0; k <= nSteps; k++, v.m_lo += dmlo )
                    {
                        v.m_hi = pmin.m_hi;
                        for ( int l = 0; l <= nSteps; l++, v.m_hi += dmhi )
                        {
                            v.Update_x_15_35();
                            if ( v.x_c > v.x_15 && v.x_35 > v.x_c )
                            {
                                double c2 = CalculateChi2( points, v );
                                if ( c2 < best )
                                {
                                    parameters.Initialize( v );
                                    best = c2;
                                }
                            }
                        }
                    }
                }
            }

            // If no candidate passed the bracket test, parameters keep their earlier values and
            // Chi2 becomes Double.MaxValue.
            Chi2 = best;
        }

        /// <summary>
        /// Exact fit through two points: the regression slope becomes both slopes, and the knee is
        /// the level where the line reaches 25. For (40, 15) and (60, 35) the slope is 1, the
        /// intercept -25 and x_c 50.
        /// </summary>
        static Parameters FitTwoPoints( IEnumerable<Point> points )
        {
            Parameters p = new Parameters();
            Tuple<double, double> line = LinearRegression.Fit( points );

            p.m_lo = p.m_hi = line.Item1;

            p.x_c = ( 25.0 - line.Item2 ) / line.Item1;
            p.Update_x_15_35();
            return p;
        }

        /// <summary>
        /// Accepts points only when some later point differs from the first point in both X and Y
        /// and the regression slope over all points is positive. Null, empty and single-point input
        /// return false. The &amp;&amp; ensures Fit, which needs two points, runs only after a
        /// second point was found.
        /// </summary>
        public static bool ArePointsValid( IEnumerable<Point> points )
        {
            if (points == null)
            {
                return false;
            }

            // Check that points are not all vertically or horizontally alined and that we have a positive slope
            var pointList = points.ToList();
            Point? lastPoint = null;
            bool hasDeviatingPoint = false;

            foreach (var point in pointList)
            {
                if (!lastPoint.HasValue)
                {
                    lastPoint = point;
                }
                else if (lastPoint.Value.X != point.X && lastPoint.Value.Y != point.Y)
                {
                    hasDeviatingPoint = true;
                    break;
                }
            }

            return hasDeviatingPoint && LinearRegression.Fit(pointList).Item1 > 0;
        }

        /// <summary>
        /// Throws ArgumentException when ArePointsValid rejects the points; the list is built once
        /// and reused by every later step.
        /// </summary>
        public FunctionGraphFit( IEnumerable<Point> points )
        {
            var pointList = points.ToList();
            if ( !ArePointsValid( pointList ) )
            {
                throw new ArgumentException( "FunctionGraphFit failed - need at least two points" );
            }

            // Counts points below, at and above 25, and at or above 50 or at or below 0; a value
            // of 50 or more is also counted above 25, and a value of 0 or less also counts below
            // it.
            int nPoints = 0, nUC = 0, nAt = 0, nOC = 0, nGE50 = 0, nLE0 = 0;
            foreach ( Point p in pointList )
            {
                if ( p.Y < 25 )
                {
                    nUC++;
                }
                else if ( p.Y == 25 )
                {
                    nAt++;
                }
                else if ( p.Y > 25 )
                {
                    nOC++;
                }

                if ( p.Y >= 50 )
                {
                    nGE50++;
                }
                else if ( p.Y <= 0 )
                {
                    nLE0++;
                }

                nPoints++;
            }

            // If no point lies on one side of 25, the search keeps both slopes equal.
            bool lock_m_lo_hi = nOC == 0 || nUC == 0; // m_lo and m_hi slopes are the same
            // floorLevel is set only when every point above 25 is at 50 or more, and it takes the
            // smallest level among those points. ceilLevel likewise needs every point below 25 at
            // 0 or less and takes the largest such level. For (30, 0), (40, 0), (50, 20), (70, 50)
            // and (80, 50): nUC is 3 and nLE0 is 2, so ceilLevel stays null; nOC and nGE50 are
            // both 2, so floorLevel is 70.
            bool hasGE50 = nGE50 == nOC && nGE50 >0;
            double? floorLevel = hasGE50 ? (double?)( from p in pointList where p.Y >= 50 select p.X ).Min() : null;
            bool hasLE0 = nLE0 == nUC && nLE0 > 0;
            double? ceilLevel = hasLE0 ? (double?)( from p in pointList where p.Y <= 0 select p.X ).Max() : null;

            // After validation two points differ in both coordinates, so they are fitted exactly
            // and Chi2 is 0.
            if ( nPoints == 2 )
            {
                parameters = FitTwoPoints( pointList );
                Chi2 = 0;
            }
            else
            {
                Stopwatch swatch = Stopwatch.StartNew();
                // The first round spans lower slopes 0.1..0.6, upper slopes 0.1..3.0 and knees
                // 10..120.
                var pmin = new Parameters()
                {
                    m_lo = 0.1,
                    m_hi = 0.1,
                    x_c = 10
                };
                var pmax = new Parameters()
                {
                    m_lo = 0.6,
                    m_hi = 3.0,
                    x_c = 120
                };
                GetBest( 20, pointList, pmin, pmax, lock_m_lo_hi, ceilLevel, floorLevel );
                // Each later round recentres on the previous winner, narrows the window and keeps
                // 20 steps. Round two searches ±0.1 in the slopes and ±10 in the knee (steps 0.01
                // and 1), and round three searches ±0.01 and ±1 (steps 0.001 and 0.1).
                pmin.Initialize( parameters );
                pmax.Initialize( parameters );
                pmin.m_lo -= 0.1;
                pmax.m_lo += 0.1;
                pmin.m_hi -= 0.1;
                pmax.m_hi += 0.1;
                pmin.x_c -= 10.0;
                pmax.x_c += 10.0;
                GetBest( 20, pointList, pmin, pmax, lock_m_lo_hi, ceilLevel, floorLevel );
                pmin.Initialize( parameters );
                pmax.Initialize( parameters );
                pmin.m_lo -= 0.01;
                pmax.m_lo += 0.01;
                pmin.m_hi -= 0.01;
                pmax.m_hi += 0.01;
                pmin.x_c -= 1.0;
                pmax.x_c += 1.0;
                GetBest( 20, pointList, pmin, pmax, lock_m_lo_hi, ceilLevel, floorLevel );

                // A plain regression line competes with the piecewise fit and replaces it if its
                // squared error is at most 1% above Chi2.
                Tuple<double, double> line = LinearRegression.Fit( pointList );
                double flin_chi2 = 0.0;
                foreach ( Point p in pointList )
                {
                    double d = LinearRegression.GetValue( line, p.X ) - p.Y;
                    flin_chi2 += d * d;
                }
                // If no grid candidate ever passed, Chi2 is Double.MaxValue, the product overflows
                // to infinity and the line always wins.
                if ( flin_chi2 <= Chi2 * 1.01 )
                {
                    // Ok - use the linear fit.
                    parameters.m_lo = line.Item1;
                    parameters.m_hi = line.Item1;
                    parameters.x_c = ( 25.0 - line.Item2 ) / line.Item1;
                    parameters.Update_x_15_35();
                }
                swatch.Stop();
            }

            // Built from the final parameters, so it reflects the linear replacement when that was
            // taken.
            SevenPoints = new Point[ 7 ];
            SevenPoints[ 0 ] = new Point( -20, F( -20 ) );
            // FInverse below 15 uses the unclamped two-line inverse, so value 0 with x_c 60 and
            // m_lo 0.5 gives level 10.
            SevenPoints[ 1 ] = new Point( FInverse( 0 ), 0 );
            SevenPoints[ 2 ] = new Point( L_15, 15 );
            SevenPoints[ 3 ] = new Point( L_cut, 25 );
            SevenPoints[ 4 ] = new Point( L_35, 35 );
            SevenPoints[ 5 ] = new Point( FInverse( 50 ), 50 );
            SevenPoints[ 6 ] = new Point( 120, F( 120 ) );
        }

        public double FLinear( double L )
        {
            return FLinear( L, parameters );
        }

        public double F( double L )
        {
            return F( L, parameters );
        }

        /// <summary>
        /// Inverts the two lines without clamping: values at or below 25 use m_lo and values above
        /// 25 use m_hi; a zero slope divides by zero.
        /// </summary>
        static double FLinearInverse( double y, Parameters v )
        {
            if ( y <= 25 )
            {
                return ( y - 25.0 ) / v.m_lo + v.x_c;
            }
            else
            {
                return ( y - 25.0 ) / v.m_hi + v.x_c;
            }
        }

        public double FInverse( double cu )
        {
            // Mirrors the split in F, but by value: the Bezier inverse is used only strictly
            // between 15 and 35.
            if ( cu <= 15 || cu >= 35 )
            {
                return FLinearInverse( cu, parameters );
            }
            else
            {
                return BezInverse( cu, parameters );
            }
        }

        /// <summary>
        /// x_15 and x_35 are derived, so Update_x_15_35 must be called whenever the slopes or the
        /// knee change.
        /// </summary>
        class Parameters
        {
            public double m_lo, m_hi, x_c, x_15, x_35;

            public void Update_x_15_35()
            {
                // Levels where the lower line reaches 15 and the upper line reaches 35: m_lo 0.5,
                // m_hi 1 and x_c 60 give 40 and 70.
                x_15 = -10.0 / m_lo + x_c;
                x_35 = 10.0 / m_hi + x_c;                
            }

            public void Initialize( Parameters src )
            {
                m_lo = src.m_lo;
                m_hi = src.m_hi;
                x_c = src.x_c;
                x_15 = src.x_15;
                x_35 = src.x_35;
            }
        }
    }

    /// <summary>
    /// Least-squares helpers with no state; a line is a tuple of (slope, intercept).
    /// </summary>
    public static class LinearRegression
    {
        /// <summary>
        /// Fit linear function with floor and ceil to points,
        /// but only to those points that are within the floor and ceil.
        /// Useful for getting the linear parts of a "magnitude as a function"-function .
        /// </summary>
        public static Tuple<double, double> Fit( IEnumerable<Point> points, double floor, double ceil )
        {
            // The filter is strict, so points exactly at floor or ceil are dropped. If fewer than
            // two remain, all points are fitted; with fewer than two points overall, the filtered
            // fit throws.
            var within50PerCent = points.Where( p => ( p.Y ) > floor && ( p.Y ) < ceil );
            if ( within50PerCent.Count() < 2 && points.Count() >= 2 )
            {
                return LinearRegression.Fit( points );
            }
            else
            {
                return LinearRegression.Fit( within50PerCent );
            }


        }

        /// <summary>
        /// Fit linear function to points.
        /// </summary>
        /// <returns>
        /// The fit function, line.Item1*x + line.Item2.
        /// </returns>
        /// <param name='points'>
        /// Points is a read-only list of points.
        /// </param>
        public static Tuple<double, double> Fit( IEnumerable<Point> points )
        {
            int N = points.Count();
            // Throws ArgumentException for fewer than two points.
            if ( N < 2 )
            {
                throw new ArgumentException( "LinearRegression.Fit: Need a least two pints to Fit (got " + N + ")" );
            }
            double x1 = 0, x2 = 0, y1 = 0, xy = 0;
            foreach ( Point p in points )
            {
                x1 += p.X;
                x2 += p.X * p.X;
                xy += p.X * p.Y;
                y1 += p.Y;
            }
            x1 /= N;
            y1 /= N;
            x2 /= N;
            xy /= N;
            // Slope from means: (mean xy - mean x · mean y) / (mean x² - (mean x)²). For (0, 0)
            // and (2, 4) the means are 1, 4, 2 and 2, giving slope 2 and intercept 0. Points that
            // all share one X make the denominator zero, so the slope is infinite or NaN.
            double slope = ( xy - x1 * y1 ) / ( x2 - x1 * x1 );
            double ypickset = y1 - slope * x1;
            return new Tuple<double, double>( slope, ypickset );
        }
        /// <summary>
        /// Fit linear function to points.
        /// </summary>
        /// <returns>
        /// The slope of the fit line through the offset point.
        /// </returns>
        /// <param name='points'>
        /// Points is a read-only list of points.
        /// </param>
        public static double FitSlope(IEnumerable<Point> points, double xoffset, double yoffset)
        {
            int N = points.Count();
            // Throws ArgumentException for fewer than two points.
            if ( N < 2 )
            {
                throw new ArgumentException( "LinearRegression.Fit: Need a least two pints to Fit (got " + N + ")" );
            }
            double x2 = 0, xy = 0;
            foreach ( Point p in points )
            {
                var x = p.X - xoffset;
                var y = p.Y - yoffset;
                x2 += x * x;
                xy += x * y;
            }            
            x2 /= N;
            xy /= N;
            // Slope of the least-squares line forced through (xoffset, yoffset): Σxy/Σx² in offset
            // coordinates, where the division by N cancels. With offset (60, 25) and the point
            // (70, 35) it is 1; if every point lies at xoffset the result is NaN or infinite.
            return xy/x2;
        }

        /// <summary>
        /// Fit linear function to points.
        /// </summary>
        /// <returns>
        /// The fit function.
        /// </returns>
        /// <param name="points">A read-only list of points</param>
        /// <param name="yoffset">Y offset value</param>
        /// <param name="xoffset">X offset value</param>
        public static double FitSlope(IEnumerable<Point> points, double yoffset, double xoffset, double floor, double ceil)
        {
            // Uses the same strict filter and fallback as the floor/ceil Fit. This overload takes
            // yoffset before xoffset and forwards them in the xoffset, yoffset order of the other
            // overload.
            var within50PerCent = points.Where( p => ( p.Y ) > floor && ( p.Y ) < ceil );
            if ( within50PerCent.Count() < 2 && points.Count() >= 2 )
            {
                return LinearRegression.FitSlope( points, xoffset, yoffset );
            }
            else
            {
                return LinearRegression.FitSlope( within50PerCent, xoffset, yoffset );
            }
        }

        public static Point GetCrossingPoint( Tuple<double, double> line1, Tuple<double, double> line2 )
        {
            // Intersection of two lines; equal slopes divide by zero.
            double crossX = ( line2.Item2 - line1.Item2 ) / ( line1.Item1 - line2.Item1 );
            double crossY = ( line1.Item1 * crossX ) + line1.Item2;
            return new Point( crossX, crossY );
        }

        /// <summary>
        /// Evaluate the inverse linear function specified by line.
        /// </summary>
        /// <returns>
        /// y === line.Item1 * x + line.Item2.
        /// </returns>
        public static double GetXFromY( Tuple<double, double> line, double y )
        {
            // A zero slope divides by zero.
            return ( y - line.Item2 ) / line.Item1;
        }

        /// <summary>
        /// Evaluate the linear function specified by line.
        /// </summary>
        /// <returns>
        /// y === line.Item1 * x + line.Item2. Instead of Vector.
        /// </returns>
        public static Point GetPoint( Tuple<double, double> line, double x )
        {
            return new Point( x, line.Item1 * x + line.Item2 );
        }

        /// <summary>
        /// Evaluate the linear function specified by line.
        /// </summary>
        /// <returns>
        /// y === line.Item1 * x + line.Item2.
        /// </returns>
        public static double GetValue( Tuple<double, double> line, double x )
        {
            return line.Item1 * x + line.Item2;
        }
    }
}

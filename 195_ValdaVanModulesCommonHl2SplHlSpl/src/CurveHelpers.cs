using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter
{
    public static class CurveHelpers
    {
        /// <summary>
        /// Log-frequency weighting: at 500 Hz between 250 Hz (10) and 1000 Hz (30) the result is
        /// 20, because 500 lies halfway in log10 terms. Equal freqLow and freqHigh divide by zero,
        /// and non-positive frequencies have no logarithm.
        /// </summary>
        public static double Interpolation(double frequency, double freqLow, double valueLow, double freqHigh, double valueHigh)
        {
            // if any the neighb level is undefined, we cannot interpolate
            if ((Double.IsNaN(valueLow) || (Double.IsNaN(valueHigh))))
            {
                // A missing level on either side yields NaN for the caller rather than an
                // exception, so undefined neighbours pass through quietly.
                return Double.NaN;
            }
            // if any of the points are undefined we throw an exception!!
            if ((Double.IsNaN(frequency) || (Double.IsNaN(freqLow)) || (Double.IsNaN(freqHigh))))
            {
                // Undefined frequencies are checked only after undefined levels, so a NaN level
                // with a NaN frequency still returns NaN instead of throwing.
                throw new ArgumentOutOfRangeException("Interpolation() cannot interpolate between undefined levels!!!");
            }

            return (valueLow * (Math.Log10(freqHigh) - Math.Log10(frequency)) + valueHigh * (Math.Log10(frequency) - Math.Log10(freqLow))) / (Math.Log10(freqHigh) - Math.Log10(freqLow));
        }

        /// <summary>
        /// Finds a level from the curve at a given frequency.
        /// Undefined points are ignored.
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="frequency"></param>
        /// <returns>level or NaN</returns>
        public static double GetLevel(ICurve curve, double frequency)
        {
            // Frequencies outside (0, 20000] Hz and a null curve give NaN; zero is excluded
            // because the log interpolation needs a positive frequency.
            if (((curve != null) == false) || ((frequency > 0) == false) || ((frequency <= 20000) == false))
            {
                return Double.NaN;
            }

            // find the point list (copy - only valid points) - determine of list are have to be sorted first...
            ICurve pointList = CopySortAndValidateCurve(curve, true);

            // first check if there's an exact match for frequency:
            foreach (IPoint point in pointList)
            {
                // An exact match returns that point's level directly, which also avoids a
                // zero-width interpolation span.
                if (point.Frequency == frequency)
                {
                    return point.Level;
                }
            }

            // second check if there is at least one point in the list
            if (pointList.Count > 0)
            {
                // now the list is copied and empty lev removed an sorted:

                // check the edges of spectrum - return frist element if lower and the last element if higher than the points in curve:
                if (frequency < pointList[0].Frequency)
                {
                    // Below the lowest valid point the first level is held flat; there is no
                    // extrapolation.
                    return pointList[0].Level;
                }
                if (frequency > pointList[pointList.Count - 1].Frequency)
                {
                    // Above the highest valid point the last level is held flat as well.
                    return pointList[pointList.Count - 1].Level;
                }

                // now we assume the frequency lies within the freqyency range of the curve/points...

                // find the index of the freq below:
                int indxLow = -1;
                // The list is sorted ascending, so the last index with a frequency strictly below
                // the target is the lower neighbour. Exact matches returned earlier and the edge
                // checks guarantee at least one is found.
                for (int i = 0; i < pointList.Count; i++)
                {
                    if ((pointList[i].Frequency < frequency) == false)
                    {
                        break;
                    }
                    indxLow = i;
                }

                // find the index of the freq high:
                int indxHigh = -1;
                // Scanning down from the top, the last index with a frequency strictly above the
                // target is the upper neighbour.
                for (int i = (pointList.Count - 1); i >= 0; i--)
                {
                    if ((pointList[i].Frequency > frequency) == false)
                    {
                        break;
                    }
                    indxHigh = i;
                }

                // do the interpolation:
                return Interpolation(frequency, pointList[indxLow].Frequency, pointList[indxLow].Level, pointList[indxHigh].Frequency, pointList[indxHigh].Level);
            }

            // Reached only when every point had an undefined level.
            return Double.NaN;

        }
        /// <summary>
        /// Copys a curve, removes undefined points and sorts the curve by Frequency by linq.
        /// An exception is thrown if a level lies outside -50 to 160 dB.
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>

        public static ICurve CopySortAndValidateCurve(ICurve curve, bool sort)
        {
            // A null curve gives null, not an empty curve; callers must handle both.
            if ((curve == null))
            {
                return null;
            }

            // Removing undefined points first means NaN levels are never range-checked and never
            // reach the sort.
            ICurve list = RemoveUndefinedPoints(curve);

            // Check if the points are within the valid level range
            foreach (IPoint point in list)
            {
                // Levels must lie between -50 and 160 dB inclusive; one point outside fails the
                // whole curve instead of being dropped.
                if ((point.Level < -50) || (point.Level > 160))
                {
                    throw new ArgumentOutOfRangeException("inputCurve", "inputCurve must only contain points a level between -50 and 160 dB");
                }
            }

            // Without sorting, point order is kept as given; GetLevel depends on ascending
            // frequency for its edge and neighbour searches.
            if (sort)
            {
                // sort the list by using linq
                return list.OrderBy(x => x.Frequency).ToCurve();
            }
            else
            {
                return list;
            }
        }

        /// <summary>
        /// Removed points where the the level is undefined (ie double.NaN).
        /// </summary>
        /// <param name="curve"></param>
        /// <returns></returns>
        public static Curve RemoveUndefinedPoints(ICurve curve)
        {

            // A new curve is built, so removing points does not change the input curve.
            Curve points = new Curve();
            foreach (IPoint point in curve)
            {
                // only add valid points
                if (Double.IsNaN(point.Level) == false)
                {
                    points.Add(point);
                }

            }
            return points;
        }


        /// <summary>
        /// Lets a LINQ sequence of points be turned back into a Curve, for example after OrderBy.
        /// </summary>
        public static Curve ToCurve(this IEnumerable<IPoint> source)
        {
            return new Curve(source);
        }
    }
}

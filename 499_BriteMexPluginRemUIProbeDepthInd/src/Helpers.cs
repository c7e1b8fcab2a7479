using System;
using System.Windows;

namespace BriteMex.Plugin.Rem.UI.ProbeDepthIndicator
{
    public class Helpers
    {
        /// <summary>
        /// Rounds both values to four decimal places before comparing, so 1.00004 and 1.0 match but
        /// 1.00005 and 1.0 do not.
        /// </summary>
        public static bool NearlyEquals(double a, double b)
        {
            double aPrecise = Math.Round(a * 10000);
            double bPrecise = Math.Round(b * 10000);
            return aPrecise == bPrecise;
        }

        public static bool AreApproxEqual(double d1, double d2, double epsilon = 1e-10)
        {
            // Handle comparisons of floating point values that are close to one another
            if (Double.IsNaN(d1) && Double.IsNaN(d2))
            {
                // If both numbers are NaN they are the "same"
                return true;
            }
            // Any NaN on one side only makes the difference NaN, which fails both bounds checks,
            // so the values compare unequal.
            return IsApproxZero(d1 - d2, epsilon);
        }

        private static bool IsApproxZero(double d, double epsilon = 1e-10)
        {
            // Strict bounds mean a difference of exactly epsilon counts as not equal.
            return ((d > -epsilon) && (d < epsilon));
        }

    }
}

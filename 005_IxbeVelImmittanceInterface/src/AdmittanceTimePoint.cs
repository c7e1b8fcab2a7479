/*
 * Holds one sample of an admittance-over-time recording with an optional baseline, and formats
 * single points and whole curves as text in the same parenthesised style as the pressure-point
 * type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Numerics;
using System.Text;

namespace IxbeVel.Immittance.Interface
{
    [DebuggerDisplay("Time: {Time}, Y: {Y}")]
    public class AdmittanceTimePoint
    {
        public AdmittanceTimePoint(double time, Complex admittance, Complex? baseline=null)
        {
            Time = time;
            Admittance = admittance;
            Baseline = baseline;
        }

        public double Time { get; private set; }

        public Complex Admittance { get; private set; }

        /// <summary>
        /// Magnitude of the complex admittance, so 3+4i gives 5.
        /// </summary>
        public double Y => Admittance.Magnitude;

        /// <summary>
        /// Null when no baseline was passed, and ToString leaves it out.
        /// </summary>
        public Complex? Baseline { get; private set; }

        public static string CurveToString(IEnumerable<AdmittanceTimePoint> curve)
        {
            var s = new StringBuilder();
            foreach (var p in curve)
            {
                s.Append('(');
                s.Append(p.ToString());
                s.Append(')');
            }
            return s.ToString();
        }

        public override string ToString()
        {
            return Time.ToString("F3") + "s; " + Admittance.ToString("F2") + "mmho";
        }
    }
}

/*
 * Values derived from a tymp curve (Baseline, StaticAdmittance, Tpp, Tw, Ratio, TympType, ECV).
 * They start as NaN and Unknown until set.
 */
using System;
using System.Numerics;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.DataModel.Interface.Tymp
{
    public class TympTestDerivedValues
    {
        public TympTestDerivedValues()
        {
            Baseline = new Complex(Double.NaN, Double.NaN);
            StaticAdmittance = Double.NaN;
            Tpp = Double.NaN;
            Tw = Double.NaN;
            Ratio = Double.NaN;
            TympType = TympType.Unknown;
            ECV = Double.NaN;
        }

        /// <summary>
        /// Returns a member-by-member copy that is independent of the original, because all members
        /// are values; null in gives null out.
        /// </summary>
        public static TympTestDerivedValues GetTypedClone(TympTestDerivedValues other)
        {
            if (other == null)
            {
                return null;
            }

            return (TympTestDerivedValues)other.MemberwiseClone();
        }

        public Complex Baseline { get; set; }

        public double ECV { get; set; }

        public bool HasBaseline
        {
            // False while either part of Baseline is NaN, as it is right after construction.
            get { return !(double.IsNaN(Baseline.Real) || double.IsNaN(Baseline.Imaginary)); }
        }

        public double StaticAdmittance { get; set; }

        public double Tpp { get; set; }

        public double Tw { get; set; }

        public double Ratio { get; set; }

        public TympType TympType { get; set; }
    }
}

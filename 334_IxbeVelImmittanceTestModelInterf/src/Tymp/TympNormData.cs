/*
 * Immutable value type holding a norm region as low and high pressure plus low and high admittance
 * bounds. It offers one built-in preset, a validity check, and equality that tolerates tiny
 * floating-point differences.
 */
using NorsaVel.NumLib;

namespace IxbeVel.Immittance.TestModel.Interface.Tymp
{
    public struct TympNormData
    {
        private readonly double _lowPressure;
        private readonly double _highPressure;
        private readonly double _lowAdmittance;
        private readonly double _highAdmittance;

        public TympNormData(double lowPressure, double highPressure, double lowAdmittance, double highAdmittance) : this()
        {
            _lowPressure = lowPressure;
            _highPressure = highPressure;
            _lowAdmittance = lowAdmittance;
            _highAdmittance = highAdmittance;
        }

        public double LowPressure { get { return _lowPressure; } }
        public double HighPressure { get { return _highPressure; } }
        public double LowAdmittance { get { return _lowAdmittance; } }
        public double HighAdmittance { get { return _highAdmittance; } }

        /// <summary>
        /// Returns the preset with pressure from -100.0 to 50.0 and admittance from 0.28 to 1.49;
        /// IsValid is true for it.
        /// </summary>
        public static TympNormData GetJergerData()
        {
            return new TympNormData(-100.0, 50.0, 0.28, 1.49);
        }

        /// <summary>
        /// Requires strict ordering on both axes, so the default struct, with all bounds at 0, is
        /// invalid because 0 &gt; 0 is false.
        /// </summary>
        public bool IsValid
        {
            get { return HighAdmittance > LowAdmittance && HighPressure > LowPressure; }
        }

        /// <summary>
        /// Returns false for any other type, including null, then compares each of the four bounds
        /// with EqualsApproximately at a tolerance of 1.0e-10.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TympNormData)) return false;
            var other = (TympNormData)obj;
            if (!other.LowPressure.EqualsApproximately(LowPressure, 1.0e-10)) return false;
            if (!other.HighPressure.EqualsApproximately(HighPressure, 1.0e-10)) return false;
            if (!other.LowAdmittance.EqualsApproximately(LowAdmittance, 1.0e-10)) return false;
            return other.HighAdmittance.EqualsApproximately(HighAdmittance, 1.0e-10);
        }

        /// <summary>
        /// Adds the four bounds after Convert.ToInt32, which rounds to the nearest integer with
        /// ties to even; for the preset this gives -100 + 50 + 0 + 1 = -49.
        /// </summary>
        public override int GetHashCode()
        {
            return System.Convert.ToInt32(LowPressure) + System.Convert.ToInt32(HighPressure) + System.Convert.ToInt32(LowAdmittance) + System.Convert.ToInt32(HighAdmittance);
        }    
    }
}

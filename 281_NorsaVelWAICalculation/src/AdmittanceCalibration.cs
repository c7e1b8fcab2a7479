using NorsaVel.NumLib.Interpolation;
using NorsaVel.NumLib.Matrix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;

namespace NorsaVel.WAICalculation
{
    /// <summary>
    /// This class represent a calibration of the cavities used at WAI,
    /// containing only number lists (contrary to algorithms like Y-fraction)
    /// </summary>
    public class AdmittanceCalibration
    {
        /// <summary>
        /// Produces an empty calibration with no frequencies, for which IsValid is always false.
        /// </summary>
        public AdmittanceCalibration()
            : this(null, null)
        {
        }
        public AdmittanceCalibration(IList<double> frequencies, IList<Tuple<Complex, Complex>> h0y0)
        {
            if (frequencies == null) frequencies = new List<double>();
            if (h0y0 == null) h0y0 = new List<Tuple<Complex, Complex>>();
            // Frequencies and H0Y0 are parallel lists, so entry i of H0Y0 belongs to frequency i.
            if (frequencies.Count != h0y0.Count) throw new ArgumentException("Mismatch in length of frequencies and h0y0");
            Frequencies = new System.Collections.ObjectModel.ReadOnlyCollection<double>(frequencies);
            H0Y0 = new System.Collections.ObjectModel.ReadOnlyCollection<Tuple<Complex, Complex>>(h0y0);
        }

        /// <summary>
        /// Gets the frequencies indicated by the following (H0, Y0)
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<double> Frequencies { get; private set; }
        /// <summary>
        /// Gets the corresponding H0 and Y0 of the frequency
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Tuple<Complex, Complex>> H0Y0 { get; private set; }

        public bool IsValid(double frequency)
        {
            if (Frequencies == null || Frequencies.Count == 0) return false;
            // Assumes Frequencies is sorted ascending; only the first and last entries bound the
            // valid range.
            return Frequencies[0] <= frequency && Frequencies[Frequencies.Count - 1] >= frequency;
        }

        /// <summary>
        /// Interpolates (H0, Y0) between neighbouring calibration frequencies, then converts h with
        /// Y = Y0 * (H0 / h - 1).
        /// </summary>
        public Complex Y(double frequency, Complex h)
        {
            return ComplexModel.YFast(Linear.Interpolate(Frequencies, H0Y0, frequency), ref h);
        }

        /// <summary>
        /// Uses the stored (H0, Y0) at the index directly, with no interpolation, so the index must
        /// refer to Frequencies.
        /// </summary>
        public Complex YIndex(int frequencyIndex, Complex h)
        {
            return ComplexModel.YFast(H0Y0[frequencyIndex], ref h);
        }
    }
}

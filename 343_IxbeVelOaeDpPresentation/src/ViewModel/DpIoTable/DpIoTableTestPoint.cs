using System;
using NorsaVel.WpfMvvm;
using IxbeVel.Oae.DpModel.Interface;

namespace IxbeVel.Oae.DpPresentation.ViewModel.DpIoTable
{
/// <summary>
    /// A single DP measurement point within the DPIO test signal - used for display in a table (report).
    /// </summary>
    public class DpIoTableTestPoint : ViewModelBase, IEquatable<DpIoTableTestPoint>
    {
        /// <summary>
        /// The gain multiplier (GM) assumed for the test point.
        /// </summary>
        public double GM
        {
            get { return GetValue<double>("GM"); }
            set { SetValue("GM", value); }
        }

        /// <summary>
        /// The fixed test frequency used for DP measurements at various L1 dB levels, in Hz.
        /// </summary>
        public double Frequency
        {
            get { return GetValue<double>("Frequency"); }
            set { SetValue("Frequency", value); }
        }

        /// <summary>
        /// L1 harmonic at stimulus point 1: L1 = L1[1], L2 = L2[1].
        /// </summary>
        public double L1
        {
            get { return GetValue<double>("L1"); }
            set { SetValue("L1", value); }
        }

        /// <summary>
        /// L2 harmonic at stimulus point 1: L1 = L1[1], L2 = L2[1].
        /// </summary>
        public double L2
        {
            get { return GetValue<double>("L2"); }
            set { SetValue("L2", value); }
        }

        /// <summary>
        /// Phase angle for IM harmonic at stimulus point 1: L1 = L1[1], L2 = L2[1].
        /// </summary>
        public double DP1
        {
            get { return GetValue<double>("DP1"); }
            set { SetValue("DP1", value); }
        }

        /// <summary>
        /// Phase angle for IM harmonic at stimulus point 2: L1 = L1[2], L2 = L2[2].
        /// </summary>
        public double DP2
        {
            get { return GetValue<double>("DP2"); }
            set { SetValue("DP2", value); }
        }

        /// <summary>
        /// The optimised level of additive white Gaussian noise (AWGN) at the test frequency at the measurement time.
        /// Given in native units.
        /// </summary>
        public double NoiseFloor
        {
            get { return GetValue<double>("NoiseFloor"); }
            set { SetValue("NoiseFloor", value); }
        }

        /// <summary>
        /// The Signal to Noise Ratio (SNR) of the DP measurement.
        /// </summary>
        public double SNR
        {
            get { return GetValue<double>("SNR"); }
            set { SetValue("SNR", value); }
        }

        /// <summary>
        /// The result of the DP measurement made at this L1/L2 point. If the DP measurement was made at a non test point
        /// (i.e. not in the DPIO test sequence) then the result is always set to NotSet.
        /// </summary>
        public DpPointResult Result
        {
            // For a point outside the DPIO test sequence this holds NotSet, so equality between
            // such points rests on the measured values alone.
            get { return GetValue<DpPointResult>("Result"); }
            set { SetValue("Result", value); }
        }

        /// <summary>
        /// Text version of Result, set separately.
        /// </summary>
        public string ResultText
        {
            get { return GetValue<string>("ResultText"); }
            set { SetValue("ResultText", value); }
        }

        #region IEquatable

        /// <summary>
        /// Whether this DpIoTableTestPoint is identical to another. Used to sort DpIoTable points at report time.
        /// </summary>
        /// <param name="testPoint">The test point to compare with.</param>
        /// <returns>Whether this test point is the same as another test point.</returns>
        public bool Equals(DpIoTableTestPoint testPoint)
        {
            // The comparison covers only the measured values and the Result enum; ResultText is
            // left out because it is set separately, so two points with different text but the
            // same result are equal.
            if (L1 == testPoint.L1 &&
                L2 == testPoint.L2 &&
                Frequency == testPoint.Frequency &&
                GM == testPoint.GM &&
                DP1 == testPoint.DP1 &&
                DP2 == testPoint.DP2 &&
                NoiseFloor == testPoint.NoiseFloor &&
                SNR == testPoint.SNR &&
                Result == testPoint.Result)
            {
                // Every field compared matched, including Result, so a point marked NotSet equals
                // only another NotSet point with the same values.
                return true;
            }

            return false;
        }
        #endregion
    }
}

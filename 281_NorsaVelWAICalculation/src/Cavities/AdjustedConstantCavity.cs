using NorsaVel.NumLib;
using NorsaVel.SignalProcessing;
using System;
using System.Numerics;

namespace NorsaVel.WAICalculation.Cavities
{
    /// <summary>
    /// Represents a cavity with a constant susceptanance
    /// </summary>
    public class AdjustedConstantCavity : CalibrationCavityBase,ICalibrationCavity
    {
        private Complex _y;
        private double _validf0;
        private double _validf1;
        private double _fitf0;
        private double _fitf1;

        public AdjustedConstantCavity(double fitFrequency0, double fitFrequency1, double validFrequency0, double validFrequency1)
        {
            _validf0 = validFrequency0;
            _validf1 = validFrequency1;
            _fitf0 = fitFrequency0;
            _fitf1 = fitFrequency1;
        }


        private void UpdateY(Complex y)
        {
            _y = y;
            // Y is treated as mmho, so 1000 / Y gives the impedance in ohm.
            Description = "Constant (Y = " + StringHelper.ToStringIngineer(_y, null) + "mmho; Z = " + StringHelper.ToStringIngineer(1000/_y,"F0") + "ohm)";
        }

        /// <summary>
        /// Get the Admittance in mmho
        /// </summary>
        /// <param name="frequency">In Hertz</param>
        public override Complex Y(double frequency)
        {
            return _y;
        }

        /// <summary>
        /// Return true, if frequency is in the valid interval
        /// </summary>
        public override bool IsValid(double frequency_Hz)
        {
            return (frequency_Hz >= _validf0) && (frequency_Hz <= _validf1);
        }

        /// <summary>
        /// Adjust parameter to the calibration of a cavity
        /// </summary>
        /// <param name="h0y0">The fitted H0 and Y0 per measured frequency</param>
        public override void FitParametersTo(Tuple<Complex, Complex>[] h0y0)
        {
            // Requires SetMeasurement to have been called, otherwise HMeasured is null.
            if (h0y0.Length != HMeasured.Length) throw new ArgumentException("Wrong length of Array");
            // Fit range is taken as the closest measured indices to the fit frequencies; p0 above
            // p1 leaves n at 0 and the mean is NaN.
            var p0 = ListAlgorithms.ClosestIndexOf(Frequencies, _fitf0, true);
            var p1 = ListAlgorithms.ClosestIndexOf(Frequencies, _fitf1, true);
            double magsum = 0;
            Complex ysum = 0;
            int n = 0;
            for (int i = p0; i <= p1; i++)
            {
                // A null h0y0 entry at an invalid frequency inside the fit range throws here.
                var y = ComplexModel.YFast(h0y0[i], ref HMeasured[i]);
                magsum += y.Magnitude;
                ysum += y;
                n++;
            }
            var mag = magsum / n;
            // Magnitude is the mean of magnitudes while the phase comes from the vector sum, so
            // opposing phases do not shrink the magnitude.
            UpdateY(Complex.FromPolarCoordinates(mag,ysum.Phase));
        }

        public override bool Fitable
        {
            get { return true; }
        }
    }
}

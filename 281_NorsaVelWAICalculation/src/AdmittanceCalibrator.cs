/*
 * Gathers calibration cavities measured on one shared frequency grid and solves an (H0, Y0) pair
 * at each grid index from the cavities' measured H and model admittance. Cavities must be added
 * before Calculate. Calculate fills _h0y0 and _isValid slot by slot. When any cavity is fitable,
 * Calculate alternates between solving the pairs and letting those cavities refit their own
 * admittance to the pairs. Calibration then packs only the valid slots into an
 * AdmittanceCalibration.
 */
using NorsaVel.WAICalculation.Cavities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;

namespace NorsaVel.WAICalculation
{

    /// <summary>
    /// This class represents all measurements of all cavities at one frequency
    /// </summary>
    public class AdmittanceCalibrator
    {
        /// <summary>
        /// Indexed like MeasuredFrequencies; a slot holds null where too few cavities are valid at
        /// that frequency.
        /// </summary>
        private Tuple<Complex, Complex>[] _h0y0;
        private bool[] _isValid;
        private List<ICalibrationCavity> _cavities = new List<ICalibrationCavity>();

        public AdmittanceCalibrator(IList<double> measuredFrequencies)
        {
            MeasuredFrequencies = new System.Collections.ObjectModel.ReadOnlyCollection<double>(measuredFrequencies);
            _h0y0 = new Tuple<Complex, Complex>[MeasuredFrequencies.Count];
            _isValid = new bool[MeasuredFrequencies.Count];
        }

        /// <summary>
        /// Points of the frequencies of the calibration measurement
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<double> MeasuredFrequencies { get; private set; }

        public void AddMeasurement(ICalibrationCavity ical)
        {
            // Each cavity's HY(i) is read by position on this grid, so a cavity must have the same
            // number of points and the same frequencies, within 1E-10 Hz.
            if (ical.MeasuredFrequencies.Count != MeasuredFrequencies.Count) throw new ArgumentException("Mismatch of length of frequencies");
            for (int i = 0; i < ical.MeasuredFrequencies.Count; i++)
            {
                if (Math.Abs(ical.MeasuredFrequencies[i] - MeasuredFrequencies[i]) > 1E-10)
                    throw new ArgumentException("Mismatch of frequencies");
            }
            _cavities.Add(ical);

        }

        public void Calculate(FitMethod method = FitMethod.YFraction, double parameter = 0)
        {
            // Number of frequencies
            var n = MeasuredFrequencies.Count;
            // Select cavities valid at any frequency
            var validCavities = new List<ICalibrationCavity>[n];

            //  Select Cavities which need to be optimized
            var optimizers = _cavities.Where(c => c.Fitable).ToList();
            // Determine the number of pases
            var passes = (optimizers.Count > 0) ? 6 : 1;

            // With fitable cavities the loop runs 6 times and cavities are refitted after each of
            // the first 5. The last pass therefore recomputes H0Y0 from the final cavity
            // parameters.
            while (passes-- > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    // Validity is re-evaluated on every pass. More than one cavity is required
                    // because each fit solves for two complex unknowns by least squares, which a
                    // single row cannot determine.
                    validCavities[i] = _cavities.Where(cal => cal.IsValid(MeasuredFrequencies[i])).ToList();
                    _isValid[i] = validCavities[i].Count > 1;
                }

                // Calculate H0 and Y0 of all measurements
                Parallel.For(0, n, (i) =>
                {
                    // Each parallel iteration writes only its own slot i, so iterations never
                    // write the same array element.
                    switch (method)
                    {
                        case FitMethod.HZ:
                            _h0y0[i] = _isValid[i] ? ComplexModel.FitH0Y0_HZ(validCavities[i].Select(cal => cal.HY(i))) : null;
                            break;
                        case FitMethod.YFraction:
                            _h0y0[i] = _isValid[i] ? ComplexModel.FitH0Y0_YFraction(validCavities[i].Select(cal => cal.HY(i))) : null;
                            break;
                        case FitMethod.Y:
                            _h0y0[i] = _isValid[i] ? ComplexModel.FitH0Y0_Y(validCavities[i].Select(cal => cal.HY(i))) : null;
                            break;
                        case FitMethod.YEpsilon:
                            _h0y0[i] = _isValid[i] ? ComplexModel.FitH0Y0_Epsilon(validCavities[i].Select(cal => cal.HY(i)), parameter) : null;
                            break;
                    }

                });

                // Adjust Cavity-Parameters; regard measured data as fixed
                if (passes > 0)
                {
                    // Each fitable cavity reads the shared _h0y0 array in parallel; nothing writes
                    // that array during this step.
                    Parallel.ForEach(optimizers, FitH0Y0ToCavity);
                }
            }
        }

        /// <summary>
        /// The method-group target for Parallel.ForEach. The cavity receives the whole
        /// per-frequency array, including null slots.
        /// </summary>
        private void FitH0Y0ToCavity(ICalibrationCavity cal)
        {
            cal.FitParametersTo(_h0y0);
        }

        /// <summary>
        /// Calculate the Admittance Calibration representing the cavity array. Cavities with are used fitted with its admittance
        /// </summary>
        public void Calculate(IList<Complex> h0)
        {
            // Number of frequencies
            var n = MeasuredFrequencies.Count;
            // Select cavities valid at any frequency
            var validCavities = new List<ICalibrationCavity>[n];

            //  Select Cavities which need to be optimized
            var optimizers = _cavities.Where(c => c.Fitable).ToList();
            // Determine the mumber of pases
            var passes = (optimizers.Count > 0) ? 6 : 1;

            for (int i = 0; i < n; i++)
            {
                validCavities[i] = _cavities.Where(cal => cal.IsValid(MeasuredFrequencies[i])).ToList();
                // H0 is supplied by the caller, so only Y0 is derived here, and a single valid
                // cavity is enough.
                _isValid[i] = validCavities[i].Count > 0;
            }
                
            while (passes-- > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    validCavities[i] = _cavities.Where(cal => cal.IsValid(MeasuredFrequencies[i])).ToList();
                    _isValid[i] = validCavities[i].Count > 0;
                }

                // Calculate H0 and Y0 of all measurements
                Parallel.For(0, n, (i) =>
                {
                    if (_isValid[i])
                    {
                        Complex yg = 0;
                        foreach (var cal in validCavities[i])
                        {
                            var hy = cal.HY(i);
                            var hz = hy.Item1;
                            // Rearranges Y = Y0·(H0/H − 1) to Y0 = Y / (H0/H − 1), giving one
                            // estimate per cavity. For example, H0 = 2, H = 1 and Y = 3 give 3 /
                            // (2/1 − 1) = 3.
                            var zy = hy.Item2 / (h0[i] / hz - 1);
                            yg += zy;
                        }
                        // The stored Y0 is the plain mean of the per-cavity estimates, paired with
                        // the given H0.
                        _h0y0[i] = new Tuple<Complex, Complex>(h0[i], yg / validCavities[i].Count);
                    }
                    else
                    {
                        _h0y0[i] = null;
                    }
                });

                // Adjust Cavity-Parameters; regard measured data as fixed
                if (passes > 0)
                {
                    Parallel.ForEach(optimizers, FitH0Y0ToCavity);
                }
            }
        }

        /// <summary>
        /// Calculate the Admittance Calibration representing the cavity array
        /// </summary>
        public AdmittanceCalibration Calibration
        {
            get
            {
                // Built fresh on each read from the current state. Before any Calculate, every
                // _isValid entry is false, so the result is an empty calibration.
                List<double> f = new List<double>();
                List<Tuple<Complex, Complex>> h0y0 = new List<Tuple<Complex, Complex>>();
                for (int i = 0; i < MeasuredFrequencies.Count; i++)
                {
                    // Invalid slots are skipped, so their null pairs never reach
                    // AdmittanceCalibration. This also keeps the frequency list and the pair list
                    // the same length.
                    if (_isValid[i])
                    {
                        f.Add(MeasuredFrequencies[i]);
                        h0y0.Add(_h0y0[i]);
                    }
                }
                return new AdmittanceCalibration(f, h0y0);
            }
        }

    }
}

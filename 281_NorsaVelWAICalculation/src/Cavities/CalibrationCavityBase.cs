using System;
using System.Collections.Generic;
using System.Numerics;

namespace NorsaVel.WAICalculation.Cavities
{
    /// <summary>
    /// This class represents a cavity, which measured a set of admittance values (Frequencies). Together with an algorithm, the class can calculate H and Y.
    /// </summary>
    public abstract class CalibrationCavityBase : ICalibrationCavity
    {
        /// <summary>
        /// The frequencies of the measurement
        /// </summary>
        protected double[] Frequencies;
        /// <summary>
        /// The h-values of the measurement
        /// </summary>
        protected Complex[] HMeasured;

        /// <summary>
        /// Abstraction, similar to the ITransmissionCavity
        /// </summary>
        public abstract Complex Y(double frequency_Hz);

        /// <summary>
        /// Abstraction, similar to the ITransmissionCavity
        /// </summary>
        public abstract bool IsValid(double frequency_Hz);

        /// <summary>
        /// A description of the cavity for the use of the GUI
        /// </summary>
        public string Description { get; protected set; } 

        /// <summary>
        /// Sets the measurement data
        /// </summary>
        public virtual void SetMeasurement(double[] frequencies, Complex[] hMeasured)
        {
            // Stores the arrays without copying; later changes by the caller show through.
            Frequencies = frequencies;
            HMeasured = hMeasured;
            // MeasuredFrequencies wraps the same array, so it is null until SetMeasurement runs.
            MeasuredFrequencies = Array.AsReadOnly(Frequencies);
        }

        /// <summary>
        /// Returns the calculated and measured Transmission-Function and calculated admittance
        /// </summary>
        public Tuple<Complex, Complex> HYIndex(int index)
        {
            return new Tuple<Complex, Complex>(HMeasured[index], Y(Frequencies[index]));
        }

        /// <summary>
        /// Returns the calculated and measured Transmission-Function and calculated admittance
        /// </summary>
        public Tuple<Complex, Complex> HY(int index)
        {
            // Index refers to the measurement arrays; Y is the cavity model evaluated at that
            // frequency.
            return new Tuple<Complex, Complex>(HMeasured[index], Y(Frequencies[index]));
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<double> MeasuredFrequencies {get;protected set;}

        /// <summary>
        /// Optimize the parameters defining the susceptance
        /// </summary>
        /// <param name="h0y0">The fitted H0 and Y0 per measured frequency</param>
        public virtual void FitParametersTo(Tuple<Complex, Complex>[] h0y0)
        {
        }

        /// <summary>
        /// A cavity is fitable, if its admittance may be adjusted to a calibration
        /// </summary>
        public virtual bool Fitable
        {
            // Non-fitable cavities are held fixed and skipped by the calibrator's refit passes.
            get { return false; }
        }

        public override string ToString()
        {
            // Null until a derived class sets Description.
            return Description;
        }
    }
}

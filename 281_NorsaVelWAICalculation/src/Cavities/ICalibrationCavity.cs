/*
 * Contract shared by the cavity models: Y gives the modelled admittance at a frequency, and
 * SetMeasurement stores measured frequencies and responses. Fitable cavities can adjust their
 * parameters through FitParametersTo, which takes one complex pair per frequency.
 */
using System;
using System.Collections.ObjectModel;
using System.Numerics;

namespace NorsaVel.WAICalculation.Cavities;

public interface ICalibrationCavity
{
    String Description { get; }
    Complex                           Y(double frequency_Hz);
    Tuple<Complex, Complex>           HY(int index);
    void                              SetMeasurement(double[] frequencies, Complex[] hMeasured);
    ReadOnlyCollection<double>        MeasuredFrequencies { get; }
    bool                              IsValid       (double frequency_Hz);
    bool                              Fitable       { get; }
    void                              FitParametersTo(Tuple<Complex, Complex>[] h0y0);
}

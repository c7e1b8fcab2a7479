/*
 * Models a closed pipe whose admittance is i·Yc·tan(kL), where the complex wave number's sound
 * speed and damping depend on frequency and diameter. Lengths arrive in mm and are kept in cm.
 * FitParametersTo searches for the length that best matches admittances derived from the
 * measurement, keeping the diameter fixed; it scores each candidate with Chi2Sum, which calls Y
 * and IsValid.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using NorsaVel.NumLib;

namespace NorsaVel.WAICalculation.Cavities;


public class PipeCavity : CalibrationCavityBase, ICalibrationCavity
{
    double _length_cm;
    double _diameter_cm;

    readonly double _init_length_cm;
    readonly double _init_diameter_cm;

    /// <summary>
    /// Characteristic admittance π·d² / (4·rho·c) of the cross-section, recomputed by UpdateY.
    /// </summary>
    double _Yc;
    readonly double _dampingConstant = 0.00006;
    readonly double _speedReductionConstant = 0.033;

    public PipeCavity(double length_mm, double diameter_mm)
    {
        _init_length_cm = 0.1 * length_mm;
        _init_diameter_cm = 0.1 * diameter_mm;
        UpdateY(_init_length_cm, _init_diameter_cm);
    }

    public PipeCavity(double length_mm, double diameter_mm, double[] frequencies, Complex[] hMeasured)
        : this(length_mm, diameter_mm)
        => SetMeasurement(frequencies, hMeasured);

    /// <summary>
    /// Y reads these fields, so the geometry, Yc and the description are updated together here.
    /// </summary>
    void UpdateY(double length_cm, double diameter_cm)
    {
        _length_cm = length_cm;
        _diameter_cm = diameter_cm;

        _Yc = Math.PI * _diameter_cm * _diameter_cm / (4.0 * SoundConstants.rho * SoundConstants.c);
        var vol = _length_cm * (Math.PI * _diameter_cm * _diameter_cm) / 4.0; // = length * area
        Description = "Closed pipe (" + _length_cm * 10.0 + "mm; Ø=" + _diameter_cm * 10.0 + "mm; V=" + vol.ToString("F2") + "ml) (" + _init_length_cm * 10.0 + "mm)";
    }

    public override Complex Y(double frequency)
    {
        // The speed drops further below c as frequency or diameter gets smaller. The literal
        // equals SoundConstants.c.
        double speedOfSound = ((34337.00172) * (1 - _speedReductionConstant / (_diameter_cm * Math.Sqrt(frequency)))); // [speedOfSound_] = cm / s
        double damping      = _dampingConstant * Math.Sqrt(frequency) / _diameter_cm;

        var waveNumber = new Complex(2.0 * Math.PI * frequency / speedOfSound, -damping); // ["waveNumber"] = 1 / cm

        return Complex.ImaginaryOne * _Yc * Complex.Tan(waveNumber * _length_cm);
    }

    public override bool IsValid(double frequency_Hz)
    {
        var mag = Y(frequency_Hz).Magnitude;
        // Rejects frequencies at or below 50 Hz and magnitudes outside (0.01, 100), such as those
        // near the tangent's poles and zeros.
        return frequency_Hz > 50.0 && mag > 0.01 && mag < 100.0;
    }

    /// <summary>
    /// Chi2Sum skips index 0, so at least two frequencies are needed.
    /// </summary>
    public override bool Fitable => Frequencies.Length > 1;

    public override void FitParametersTo(Tuple<Complex, Complex>[] h0y0)
    {
        double minLength = _length_cm;
        double chi2 = Chi2Sum(h0y0);
        // Coarse-to-fine grid search: lengths 0.05 cm apart within ±0.5 cm of the start, then 0.01
        // cm apart within ±0.1 cm of the best so far. For example, a 2.0 cm start is first
        // searched over 1.5 to 2.5 cm.
        var steps = new List<double> { 0.05, 0.01 };
        foreach (var step in steps)
        {
            var low = minLength - 10.0 * step;
            var high = minLength + 10.0 * step;
            _length_cm = low;
            while (_length_cm <= high)
            {
                UpdateY(_length_cm, _diameter_cm);
                var nchi2 = Chi2Sum(h0y0);
                // A candidate wins only if it lowers the sum, so the starting length survives when
                // nothing improves.
                if (nchi2 < chi2)
                {
                    chi2 = nchi2;
                    minLength = _length_cm;
                }
                _length_cm += step;
            }
        }
        _length_cm = minLength;
        UpdateY(_length_cm, _diameter_cm);
    }

    double Chi2Sum(Tuple<Complex, Complex>[] h0y0)
    {
        var chi2 = 0.0;
        // Starts at index 1. Frequencies that IsValid rejects at the current candidate length are
        // left out, so the set being summed can differ between candidates.
        for (int i = 1; i < Frequencies.Length; i++)
        {
            var freq = Frequencies[i];
            if (IsValid(freq))
                chi2 += Functions.MagnitudeSq(Y(freq) - ComplexModel.YFast(h0y0[i], ref HMeasured[i]));
        }
        return chi2;
    }
}

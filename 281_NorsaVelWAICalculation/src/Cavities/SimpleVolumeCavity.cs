/*
 * Models a rigid volume whose admittance is purely imaginary and grows linearly with frequency, Y
 * = i·V·f / 226 mmho, so 2 ml at 226 Hz gives 2i. IsValid limits the frequency range according to
 * the volume.
 */
using System.Numerics;
using NorsaVel.NumLib;

namespace NorsaVel.WAICalculation.Cavities;

public class SimpleVolumeCavity : CalibrationCavityBase, ICalibrationCavity
{
    protected const double Constant_mmho = 226.0;

    public SimpleVolumeCavity(double volume_ml)
    {
        Volume_ml = volume_ml;
        Description = "Volume (" + Volume_ml.ToString("F2") + "ml)";
    }

    public SimpleVolumeCavity(double volume_ml, double[] frequencies, Complex[] hMeasured)
        : this(volume_ml) => SetMeasurement(frequencies, hMeasured);

    public double Volume_ml { get; protected set; }

    public override Complex Y(double frequency) => new Complex(0, Volume_ml * frequency / Constant_mmho);

    public override bool IsValid(double frequency_Hz)
    {
        if (double.IsNaN(Volume_ml)) return false;
        // The 0.5, 2 and 5 ml volumes have fixed upper limits. Otherwise, volumes below 0.2 ml
        // reach 10 kHz, and the rest need V·f ≤ 1000, so 4 ml reaches 250 Hz.
        if (Functions.IsApproxZero(Volume_ml - 0.5, 1.0e-10)) return frequency_Hz > 0.0 && frequency_Hz <= 2000.0;
        if (Functions.IsApproxZero(Volume_ml - 2.0, 1.0e-10)) return frequency_Hz > 0.0 && frequency_Hz <= 678.0;
        if (Functions.IsApproxZero(Volume_ml - 5.0, 1.0e-10)) return frequency_Hz > 0.0 && frequency_Hz <= 250.0;
        if (Volume_ml < 0.2) return frequency_Hz<= 10000.0 && frequency_Hz > 0.0;
        return frequency_Hz > 0.0 && Volume_ml * frequency_Hz <= 1000.0;
    }
}

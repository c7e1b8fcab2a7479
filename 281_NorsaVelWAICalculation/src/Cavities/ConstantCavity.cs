/*
 * Models a frequency-independent, purely real admittance given in mmho that is always reported
 * valid; its description also shows the matching impedance of 1000 / Y ohm.
 */
using System.Numerics;

namespace NorsaVel.WAICalculation.Cavities;

public class ConstantCavity : CalibrationCavityBase, ICalibrationCavity
{
    Complex _y;

    public ConstantCavity(double y_mmho)
    {
        _y = new Complex(y_mmho, 0);
        Description = "Constant (Y = " + _y.Real.ToString("F2") + "mmho; Z = " + (1000.0 / _y.Real).ToString("F0") + "ohm)";
    }

    public override Complex Y(double frequency) => _y;

    public override bool IsValid(double frequency_Hz) => true;
}

/*
 * Maps each measurable cavity type to a new calibration cavity with its parameters. None, or any
 * other value, throws ArgumentException.
 */
using NorsaVel.WAICalculation.Cavities;

namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration.Admittance
{
    public static class CavityTypeUtil
    {
        public static ICalibrationCavity Create(CavityType type)
        {
            // Each call returns a new instance, so measurements set on one cavity never end up in
            // another.
            switch (type)
            {
                case CavityType.Volume_0_5_cc:
                    return new SimpleVolumeCavity(0.5);
                case CavityType.Volume_2_0_cc:
                    return new SimpleVolumeCavity(2.0);
                case CavityType.Volume_5_0_cc:
                    return new SimpleVolumeCavity(5.0);
                case CavityType.HF_Resistor:
                    return new AdjustedConstantCavity(100.0, 500.0, 1000.0, 2000.0);
                default:
                    throw new System.ArgumentException("CavityTypeUtil.Create, says: Unknown CavityType: "+ type);
            }
        }
    }
}

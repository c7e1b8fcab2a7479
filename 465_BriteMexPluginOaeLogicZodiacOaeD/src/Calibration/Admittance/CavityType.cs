/*
 * Cavities the calibration can request, with None meaning that no cavity is requested.
 */
namespace BriteMex.Plugin.Oae.Logic.ZodiacOaeDevice.Calibration.Admittance
{
    public enum CavityType
    {
        None,
        Volume_0_5_cc,
        Volume_2_0_cc,
        Volume_5_0_cc,
        HF_Resistor,
    }
}

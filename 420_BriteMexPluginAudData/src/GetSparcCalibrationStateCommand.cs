namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// The calibration state of a socket of the Sparc audiometer, which answers the ENCS query
    /// like the Astera.
    /// </summary>
    internal class GetSparcCalibrationStateCommand : GetCalibrationStateCommand
    {
    }
}

namespace BriteMex.Plugin.Rem.Logic.DeviceManager
{
    /// <summary>
    /// Raised by the device manager when the level at the eardrum reached the UCL limit, so that
    /// the service interface stops the measurement.
    /// </summary>
    public delegate void StopMeasurementBecauseUclReached();

    /// <summary>
    /// Process data the device manager keeps beside its measurement (only created so far).
    /// </summary>
    internal class ProcessInformation
    {
    }

    /// <summary>
    /// The speech intelligibility index of a measurement (only created by the device manager so
    /// far; its calculation is called by the service interface's data handler, 489).
    /// </summary>
    public class SpeechIntelligibilityIndex
    {
    }

    /// <summary>
    /// The speech intelligibility index taken against the long-term average speech spectrum
    /// (only created by the device manager so far; see SpeechIntelligibilityIndex).
    /// </summary>
    public class Sii_Ltass
    {
    }
}

using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Command to get the portable speech calibration flag
    /// </summary>
    public interface IGetPortableSpeechCalibrationFlag : IDeviceCommand
    {
        /// <summary>
        /// Gets the current value of the portable speech calibration flag
        /// </summary>
        bool Flag { get; }

    }
}
